// Stand-in for the Nend ad plug-in: banner, full-board ad and native ad. Each serves a blank
// placeholder ad at once and raises the events the scripts subscribe to.
using System;
using System.Collections;
using Stubs;
using UnityEngine;
using UnityEngine.UI;

namespace NendUnityPlugin.AD
{
    /// <summary>Shown while enabled.</summary>
    public class NendAdBanner : MonoBehaviour
    {
        public void Show() => enabled = true;
        public void Hide() => enabled = false;
    }
}

namespace NendUnityPlugin.AD.FullBoard
{
    public class NendAdFullBoard
    {
        public enum FullBoardAdErrorType
        {
            FailedAdRequest,
            FailedDownloadImage,
            InvalidAdSpaces,
        }

        bool loaded;

        public event Action<NendAdFullBoard> AdLoaded, AdShown, AdClicked, AdDismissed;
        public event Action<NendAdFullBoard, FullBoardAdErrorType> AdFailedToLoad;

        public static NendAdFullBoard NewFullBoardAd(string spotId, string apiKey) => new NendAdFullBoard();

        public void Load()
        {
            loaded = true;
            AdLoaded?.Invoke(this);
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[ad] full-board ad");
            // AdShown and AdDismissed fire back to back inside Show, and AdFailedToLoad never
            // fires. A real full-board ad is dismissed only when the user closes it.
            AdShown?.Invoke(this);
            AdDismissed?.Invoke(this);
        }
    }
}

namespace NendUnityPlugin.AD.Native
{
    public enum AdvertisingExplicitly
    {
        PR,
        Sponsored,
        AD,
        Promotion,
    }

    public delegate void NativeAdClientCallback(INativeAd ad, int code, string message);

    public interface INativeAd
    {
        event EventHandler AdClicked;
        string GetAdvertisingExplicitlyText(AdvertisingExplicitly type);
        IEnumerator LoadAdImage(Action<Texture2D> callback);
        void Activate(GameObject adObject, GameObject advertisingExplicitlyObject);
    }

    public interface INativeAdClient
    {
        void LoadNativeAd(NativeAdClientCallback callback);
        void EnableAutoReload(double interval, NativeAdClientCallback callback);
        void DisableAutoReload();
    }

    public static class NativeAdClientFactory
    {
        public static INativeAdClient NewClient(string spotId, string apiKey) => new NativeAdClient();
    }

    sealed class NativeAdClient : INativeAdClient
    {
        int loads;
        IDisposable reload;

        public void LoadNativeAd(NativeAdClientCallback callback) => callback(new NativeAd(++loads), 0, "");

        // The interval is in milliseconds of game time.
        public void EnableAutoReload(double interval, NativeAdClientCallback callback)
        {
            DisableAutoReload();
            reload = System.ObservableExtensions.Subscribe(
                System.Reactive.Linq.Observable.Interval(TimeSpan.FromMilliseconds(interval), Engine.scheduler),
                _ => LoadNativeAd(callback));
        }

        public void DisableAutoReload()
        {
            reload?.Dispose();
            reload = null;
        }
    }

    sealed class NativeAd : INativeAd
    {
        readonly int number;

        public NativeAd(int number) { this.number = number; }

        public event EventHandler AdClicked;

        public string GetAdvertisingExplicitlyText(AdvertisingExplicitly type) => type.ToString();

        public IEnumerator LoadAdImage(Action<Texture2D> callback)
        {
            yield return null;
            callback(new Texture2D { name = "native ad " + number });
        }

        // A tap on the ad object raises AdClicked.
        public void Activate(GameObject adObject, GameObject advertisingExplicitlyObject)
        {
            var button = adObject.GetComponent<Button>() ?? adObject.AddComponent<Button>();
            button.onClick.AddListener(() => AdClicked?.Invoke(this, EventArgs.Empty));
        }
    }
}

namespace NendUnityPlugin.Layout
{
    public class NendAdDefaultLayoutParams
    {
        internal virtual string Join(string delimiter) => "";
    }
}
