// Stand-in for the maio rewarded-video SDK: a blank placeholder video that plays to its end at once.
using System;
using System.Reactive.Concurrency;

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

    // The video starts at once and ends, unskipped, a second of game time later.
    public static void Show()
    {
        Console.WriteLine("[ad] rewarded video");
        OnStartAd?.Invoke("");
        Stubs.Engine.scheduler.Schedule(TimeSpan.FromSeconds(1), () => OnFinishedAd?.Invoke("", 1, false, ""));
    }
}
