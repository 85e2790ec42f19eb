using UnityEngine;
using UnityEngine.Advertisements;

// If you are using Unity 2017.2+ replace GoogleMobileAds.Api.AdSize.SmartBanner with 
// GoogleMobileAds.Api.AdSize.Banner if you want manually resize your banner to any size.
// Current code works for resizing the banner to any device resolution.

public class AdsManager : MonoBehaviour {
    private GoogleMobileAds.Api.BannerView bannerView;
    private GoogleMobileAds.Api.InterstitialAd interstitial;

    public bool showAdmobInterstitials;
    public bool showUnityVideoAds;


    public string iOSUnityGameID;
    public string AndroidUnityGameID;

    public string iOSAdmobBannerID;
    public string AndroidAdmobBannerID;

    public string iOSAdmobInterstitialID;
    public string AndroidAdmobInterstitialID;


    public static AdsManager instance;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        if (FindObjectsOfType<AdsManager>().Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        // The iOS game ID is used on iOS, the Android one elsewhere.
        if (showUnityVideoAds)
            Advertisement.Initialize(Application.platform == RuntimePlatform.IPhonePlayer ? iOSUnityGameID : AndroidUnityGameID, true);

        if (showAdmobInterstitials)
            RequestInterstitial();


    }

    public void RequestInterstitial()
    {
        string adUnitId = Application.platform == RuntimePlatform.IPhonePlayer ? iOSAdmobInterstitialID : AndroidAdmobInterstitialID;

        // Create an empty ad request.
        interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);
        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();

        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    public void ShowAdmobInterstitial()
    {
        if (showAdmobInterstitials)
        {
            // A new interstitial is requested after every show and after every miss, so one is
            // always loading for the next call.
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
                RequestInterstitial();
            }
            else
            {
                RequestInterstitial();
            }


        }

    }



    public void ShowAdmobBanner()
    {
        string adUnitId = Application.platform == RuntimePlatform.IPhonePlayer ? iOSAdmobBannerID : AndroidAdmobBannerID;

        // Each call creates a new banner view, so the one before is destroyed.
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
        bannerView = new GoogleMobileAds.Api.BannerView(adUnitId, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Top);

        // Create an empty ad request.
        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
        // Load the banner with the request.
        bannerView.LoadAd(request);


    }


    public void HideAdmobBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }


    public void ShowUnityVideoAd()
    {
        if (Advertisement.IsReady())
        {
            // Coins are granted only when the ad was watched to the end.
            ShowOptions options = new ShowOptions();
            options.resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    GAME.instance.user.coins += 100;
                    GAME.instance.SaveUser();
                    UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_TOP).GetComponent<UI_TopBar>().UpdateUserDetails();
                }
            };
            Advertisement.Show(options);
        }
        else
        {
            Debug.Log("Advertisement not ready");
        }
    }

    public bool IsUnityVideoAvailable()
    {
        if (Advertisement.IsReady())
        {
            return true;
        }
        else return false;
    }
}
