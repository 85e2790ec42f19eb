// Plain stand-ins for the ad services, Unity Ads (UnityEngine.Advertisements) and Google Mobile Ads
// (GoogleMobileAds.Api): no ad network is reached, each call prints what it did.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        // The engine's Reset forgets it, as a new start of the game does.
        internal static bool initialized;
        internal static bool skip;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
            Debug.Log("Unity Ads initialized for game " + gameId + (testMode ? " in test mode" : ""));
        }

        public static bool IsReady()
        {
            return initialized;
        }

        /// <summary>
        /// Calls the callback at once, inside Show; Unity Ads calls it only after the ad closes.
        /// </summary>
        public static void Show(ShowOptions showOptions)
        {
            ShowResult result = skip ? ShowResult.Skipped : ShowResult.Finished;
            skip = false;
            Debug.Log("Unity Ads: a video ad " + (result == ShowResult.Finished ? "played to the end" : "was skipped"));
            showOptions.resultCallback(result);
        }
    }

    public enum ShowResult { Skipped, Finished }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top }

    public class InterstitialAd
    {
        private string unitId;
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
            unitId = adUnitId;
        }

        /// <summary>
        /// Counts as loaded at once; Google Mobile Ads loads asynchronously.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            loaded = true;
            UnityEngine.Debug.Log("Interstitial " + unitId + " loaded");
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            loaded = false;
            UnityEngine.Debug.Log("Interstitial " + unitId + " shown");
        }
    }

    public class BannerView
    {
        private string unitId;

        /// <summary>
        /// Size and position are ignored here, unlike Google Mobile Ads.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            unitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            UnityEngine.Debug.Log("Banner " + unitId + " shown at the top");
        }

        public void Hide()
        {
            UnityEngine.Debug.Log("Banner " + unitId + " hidden");
        }

        public void Destroy()
        {
            UnityEngine.Debug.Log("Banner " + unitId + " destroyed");
        }
    }
}
