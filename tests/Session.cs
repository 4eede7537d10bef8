using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Stubs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A game started as the start program starts it, with PlayerPrefs in memory; Do types commands.</summary>
sealed class Session : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Session(string firstScene = "Title", Action saved = null)
    {
        Console.SetOut(output);
        Game.Setup(null);
        saved?.Invoke();
        Game.Start(firstScene);
    }

    /// <summary>All printed since the start.</summary>
    public string Output => output.ToString();

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (var command in commands) Game.Execute(command);
        return output.ToString().Substring(start);
    }

    /// <summary>Quits and starts the program again, keeping what PlayerPrefs saved.</summary>
    public void Restart()
    {
        var saved = new Dictionary<string, object>(PlayerPrefs.values);
        Game.Setup(null);
        foreach (var kv in saved) PlayerPrefs.values[kv.Key] = kv.Value;
        Game.Start();
    }

    /// <summary>A game saved in that chapter after its intro, holding the items, started from the title.</summary>
    public static Session InChapter(int chapter, params string[] items)
    {
        var session = new Session(saved: () =>
        {
            PlayerPrefs.SetInt("chapter_number", chapter);
            PlayerPrefs.SetInt(chapter + "_beforeInitialize", 1);
            foreach (var item in items) PlayerPrefs.SetInt(chapter + "_" + item, 1);
        });
        session.Do("tap StartButton");
        return session;
    }

    /// <summary>From the room, the last accusation up to the culprit's run.</summary>
    public static readonly string[] LastAccusation = { "tap SearchFinishButton", "tap Tomokazu", "tap YesButton", "tap MessageWindow", "tap Watch", "tap MessageWindow", "tap ItemUseButton", "tap MessageWindow", "tap MessageWindow", "tap MessageWindow" };

    /// <summary>A chapter-5 game played to the culprit's run in the last accusation, the named puzzles saved as solved.</summary>
    public static Session InLastAccusation(params string[] solved)
    {
        var session = InChapter(5, "Watch");
        PlayerPrefs.SetInt("roundDoubt", 4);
        PlayerPrefs.SetInt("5_aisle_5_2", 2);
        foreach (var name in solved) PlayerPrefs.SetInt(name, 1);
        session.Do(LastAccusation);
        return session;
    }

    /// <summary>The room's buttons, each once.</summary>
    public static void AssertRoomButtonsOnce()
    {
        var names = Find("Buttons").transform.Cast<Transform>().Select(t => t.name).ToArray();
        Assert.Equal(names.Distinct(), names);
    }

    /// <summary>The same tap, that many times.</summary>
    public static string[] Taps(string name, int times) => Enumerable.Repeat("tap " + name, times).ToArray();

    /// <summary>Taps without letting the game run on.</summary>
    public static void Click(string name) => Find(name).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

    /// <summary>The first active object of that name.</summary>
    public static GameObject Find(string name) => Engine.AllObjects().FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.Empty(Engine.Errors);
    }
}
