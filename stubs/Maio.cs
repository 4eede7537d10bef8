// Stand-in for the maio rewarded-video SDK: a blank placeholder video that plays to its end at once.
using System;

public static class Maio
{
    public enum FailReason
    {
        Unknown,
        NetworkConnection,
        AdStockOut,
    }

    static bool started;

    public static event Action OnInitialized;
    public static event Action<string, bool> OnChangedCanShow;
    public static event Action<string> OnStartAd;
    public static event Action<string, int, bool, string> OnFinishedAd;
    public static event Action<string, FailReason> OnFailed;

    internal static void Clear()
    {
        started = false;
        OnInitialized = null;
        OnChangedCanShow = null;
        OnStartAd = null;
        OnFinishedAd = null;
        OnFailed = null;
    }

    public static void SetAdTestMode(bool adTestMode) { }

    public static void Start(string mediaId)
    {
        started = true;
        OnInitialized?.Invoke();
        OnChangedCanShow?.Invoke("", true);
    }

    public static bool CanShow() => started;

    public static void Show()
    {
        Console.WriteLine("[ad] rewarded video");
        OnStartAd?.Invoke("");
        OnFinishedAd?.Invoke("", 30, false, "");
    }
}
