// Stand-in for the AudioController sound plug-in: Play prints the sound's name; category volumes are kept.
using System;
using System.Collections.Generic;

public static class AudioController
{
    internal static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();

    public static void Play(string audioID) => Console.WriteLine("[se] " + audioID);

    public static void SetCategoryVolume(string category, float volume) => volumes[category] = volume;
}
