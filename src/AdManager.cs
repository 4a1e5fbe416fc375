using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoSingleton<AdManager>
{
    [System.Serializable]
    public class AdmobID
    {
        public string AndroidBannerID = "ca-app-pub-0000000000000000/0000000000";
        public string AndroidInterstitialID = "ca-app-pub-0000000000000000/0000000000";
        public string rewardVideo = "ca-app-pub-0000000000000000/0000000000";
    }

    public AdmobID admobAndroid;
    public AdmobID admobIOS;
    public delegate void AdCallback();
    NetworkReachability network;
    AdmobID admob;

    #region base admob 
    bool isBannerAdmobLoaded = false;
    public bool autoLoad = true;
    public int maxRequest = 5;
    private int bannerCount;
    private int interstitialCount;
    private int rewardCount;

    /// <summary>
    /// The key is the callback. The value is true when it should be deferred to the end of the
    /// frame.
    /// </summary>
    private Dictionary<AdCallback, bool> adSuccessCallbacks;
    private Dictionary<AdCallback, bool> adFailCallbacks;

    private GoogleMobileAds.Api.AdRequest request = new AdRequest.Builder().Build();

    BannerView bannerView;
    InterstitialAd interstitial;
    RewardBasedVideoAd rewardVideo;


    /// <summary>
    /// At the end of the current rendering frame, the callback will be invoked.
    /// </summary>
    /// <param name="callback">Callback.</param>
    IEnumerator AdCallbackDelay(AdCallback callback)
    {
        // Runs the callback after the current frame renders, instead of inside the ad event
        // handler.
        yield return new WaitForEndOfFrame();
        callback();
    }

    /// <summary>
    /// Adds the success callback.
    /// </summary>
    /// <param name="callback">Callback.</param>
    /// <param name="useCoroutine">If set to <c>true</c> use coroutine.</param>
    public void AddSuccessCallback(AdCallback callback, bool useCoroutine = false)
    {
        adSuccessCallbacks = (adSuccessCallbacks == null) ? new Dictionary<AdCallback, bool>() : adSuccessCallbacks;

        // A duplicate add is ignored, and the first useCoroutine value is kept.
        if (!adSuccessCallbacks.ContainsKey(callback))
        {
            adSuccessCallbacks.Add(callback, useCoroutine);
        }
    }

    /// <summary>
    /// Removes the success callback.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void RemoveSuccessCallback(AdCallback callback)
    {
        adSuccessCallbacks = (adSuccessCallbacks == null) ? new Dictionary<AdCallback, bool>() : adSuccessCallbacks;

        if (adSuccessCallbacks.ContainsKey(callback))
        {
            adSuccessCallbacks.Remove(callback);
        }
    }

    /// <summary>
    /// Invokes the success callback.
    /// </summary>
    public void InvokeSuccessCallback()
    {
        adSuccessCallbacks = (adSuccessCallbacks == null) ? new Dictionary<AdCallback, bool>() : adSuccessCallbacks;

        // The loop runs over a copy, so a callback that runs synchronously may add or remove entries.
        // Callbacks stay registered after they run, so every later reward invokes them again until
        // they are removed.
        foreach (var keyPair in new Dictionary<AdCallback, bool>(adSuccessCallbacks))
        {
            if (keyPair.Key != null)
            {
                if (!keyPair.Value)
                {
                    keyPair.Key();
                }
                else
                {
                    StartCoroutine(AdCallbackDelay(keyPair.Key));
                }
            }
        }
    }

    /// <summary>
    /// Adds the fail callback.
    /// </summary>
    /// <param name="callback">Callback.</param>
    /// <param name="useCoroutine">If set to <c>true</c> use coroutine.</param>
    public void AddFailCallback(AdCallback callback, bool useCoroutine = false)
    {
        adFailCallbacks = (adFailCallbacks == null) ? new Dictionary<AdCallback, bool>() : adFailCallbacks;

        if (!adFailCallbacks.ContainsKey(callback))
        {
            adFailCallbacks.Add(callback, useCoroutine);
        }
    }

    /// <summary>
    /// Removes the fail callback.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void RemoveFailCallback(AdCallback callback)
    {
        adFailCallbacks = (adFailCallbacks == null) ? new Dictionary<AdCallback, bool>() : adFailCallbacks;

        if (adFailCallbacks.ContainsKey(callback))
        {
            adFailCallbacks.Remove(callback);
        }
    }

    /// <summary>
    /// Invokes the fail callback.
    /// </summary>
    public void InvokeFailCallback()
    {
        adFailCallbacks = (adFailCallbacks == null) ? new Dictionary<AdCallback, bool>() : adFailCallbacks;

        foreach (var keyPair in new Dictionary<AdCallback, bool>(adFailCallbacks))
        {
            if (keyPair.Key != null)
            {
                if (!keyPair.Value)
                {
                    keyPair.Key();
                }
                else
                {
                    StartCoroutine(AdCallbackDelay(keyPair.Key));
                }
            }
        }
    }

    /// <summary>
    /// Raises the leave game event.
    /// </summary>
    public void OnLeaveGame()
    {
        // Time.timeScale 0 stops time-scaled updates while a full-screen ad is open. Camera.main
        // must exist, or GetComponent throws.
        Time.timeScale = 0;

        AudioListener audioListener = Camera.main.GetComponent<AudioListener>();

        if (audioListener != null)
        {
            audioListener.enabled = false;
        }
    }

    /// <summary>
    /// Raises the return game event.
    /// </summary>
    public void OnReturnGame()
    {
        Time.timeScale = 1;

        AudioListener audioListener = Camera.main.GetComponent<AudioListener>();

        if (audioListener != null)
        {
            audioListener.enabled = true;
        }
    }
    /// <summary>
    /// Inits the banner. Each time the ad fails to load we request another ad.
    /// We do this since admob don't do auto reload on banner ads.
    /// </summary>
    private void InitBanner()
    {
        if (!showBanner) { return; }

        // An existing view is reused, but the handlers below are added on every call. Calling this
        // twice would run each handler twice.
        bannerView = bannerView ?? new BannerView(admob.AndroidBannerID, AdSize.SmartBanner, AdPosition.Bottom);

        bannerStatus = bannerView != null ? "Banner inited" : "Banner not inited";

        bannerView.OnAdLoaded += (sender, args) =>
        {
            isBannerAdmobLoaded = true;
            bannerStatus = "Banner Loaded";
        };

        bannerView.OnAdFailedToLoad += (sender, args) =>
        {
            bannerStatus = "Banner fail to load";
            isBannerAdmobLoaded = false;
            // Retries stop once bannerCount reaches maxRequest. With 5, that is at most 5 extra
            // requests after the first failure, until LoadBanner resets the count.
            if (Application.internetReachability != NetworkReachability.NotReachable && bannerCount < maxRequest)
            {
                bannerCount++;
                bannerStatus = "Banner getting new load";
                bannerView.LoadAd(new AdRequest.Builder().Build());
            }
        };

        bannerView.OnAdClosed += (sender, args) =>
        {
            // Clearing the flag lets LoadBanner request a new banner.
            isBannerAdmobLoaded = false;
            LoadBanner();
        };
    }

    /// <summary>
    /// Inits the interstitial. Each time the ad fails to load we request another ad,
    /// and after it is closed a new one is created and loaded.
    /// </summary>
    private void InitInterstitial(bool load = false)
    {
        if (!showInterstitial) { return; }
        // The previous interstitial is destroyed before it is replaced, and a fresh one is built
        // after each close.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }

        interstitial = new InterstitialAd(admob.AndroidInterstitialID);

        interstitialStatus = interstitial != null ? "interstitial inited" : "interstitial not inited";

        interstitial.OnAdOpening += (sender, args) =>
        {
            OnLeaveGame();
        };

        interstitial.OnAdClosed += (sender, args) =>
        {
            interstitialStatus = "interstitial video new load";
            OnReturnGame();
            // A shown interstitial isn't shown again, so a new one is created and loaded at once.
            InitInterstitial(true);
            ShowMessage("Interstitial closed");
        };

        interstitial.OnAdLoaded += (sender, args) =>
        {
            interstitialStatus = "Video Loaded";
        };

        interstitial.OnAdFailedToLoad += (sender, args) =>
        {
            interstitialStatus = "Video fail to load";
            if (Application.internetReachability != NetworkReachability.NotReachable && interstitialCount < maxRequest)
            {
                interstitialStatus = "Video getting new request";
                interstitialCount++;
                interstitial.LoadAd(new AdRequest.Builder().Build());
            }
        };

        if (load)
        {
            interstitial.LoadAd(new AdRequest.Builder().Build());
        }
    }

    /// <summary>
    /// Inits the reward video. Each time the ad fails to load we request another ad,
    /// and when it is closed the success or fail callbacks are invoked.
    /// </summary>
    private void InitRewardVideo()
    {
        if (!showRewardVideo) { return; }
        // The SDK exposes a single shared instance. The ad unit ID goes with each LoadAd call.
        rewardVideo = RewardBasedVideoAd.Instance;

        rewardVideoStatus = rewardVideo != null ? "rewardVideo inited" : "rewardVideo not inited";
        rewardVideo.OnAdLoaded += (sender, args) =>
        {
            rewardVideoStatus = "Reward video Loaded";
        };

        rewardVideo.OnAdFailedToLoad += (sender, args) =>
        {
            rewardVideoStatus = "Reward video fail to load";
            if (Application.internetReachability != NetworkReachability.NotReachable && rewardCount < maxRequest)
            {
                rewardVideoStatus = "Reward video getting new request";
                rewardCount++;
                rewardVideo.LoadAd(new AdRequest.Builder().Build(), admob.rewardVideo);
            }
        };

        rewardVideo.OnAdClosed += (sender, args) =>
        {
            rewardVideoStatus = "Reward video closed. Shame";
            ShowMessage("Ad Closed");
            OnReturnGame();
            // The next reward video starts loading before the callbacks run, whatever the result.
            LoadRewardVideo();
            if (!admobReward)
            {
                InvokeFailCallback();
                ShowMessage("Fail");
            }
            else
            {
                InvokeSuccessCallback();
                // Cleared so the next video starts unrewarded. The fail path leaves it false
                // already.
                admobReward = false;
                ShowMessage("Success");
            }
        };
        // Fires before OnAdClosed when the user earns the reward. OnAdClosed reads and clears the
        // flag.
        rewardVideo.OnAdRewarded += (sender, reward) =>
        {
            rewardVideoStatus = "Reward video get rewared";
            admobReward = true;
        };

        rewardVideo.OnAdOpening += (sender, args) =>
        {
            rewardVideoStatus = "Reward video leaving";
            OnLeaveGame();
            ShowMessage("Ad open");
        };
    }
    #endregion

    public void ShowBanner()
    {
        if (!showBanner) { return; }
        if (Application.internetReachability == NetworkReachability.NotReachable) { return; }
        // Shows only a banner that has already loaded. The other two formats are loaded either
        // way.
        if (isBannerAdmobLoaded)
        {
            Debug.Log("ShowBanner");
            bannerView.Show();
        }
        LoadInterstitial();
        LoadRewardVideo();
    }

    public void ShowInterstitial()
    {
        if (!showInterstitial) { return; }
        if (Application.internetReachability == NetworkReachability.NotReachable) { return; }
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        LoadBanner();
        LoadRewardVideo();
    }

    /// <summary>
    /// Shows the reward video.
    /// </summary>
    /// <param name="adCallBackAction">Implement rewared function.</param>
    public void ShowRewardVideo(System.Action<ShowResult> adCallBackAction = null)
    {
        // Plays a Unity Ads placement, not the AdMob reward video. The result goes to
        // adCallBackAction, never to the success or fail callbacks.
        ShowVideoAd(adCallBackAction, "rewardedVideo");
        LoadBanner();
        LoadInterstitial();
    }

    /// <summary>
    /// Load all ads.
    /// </summary>
    public void Load()
    {
        LoadBanner();
        LoadInterstitial();
        LoadRewardVideo();
    }

    /// <summary>
    /// Load banner ad.
    /// </summary>
    public void LoadBanner()
    {
        if (showBanner && !isBannerAdmobLoaded)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable) { return; }
            // The count is reset so an explicit load gets the full maxRequest retries again.
            bannerCount = 0;
            bannerView.LoadAd(new AdRequest.Builder().Build());
        }
    }

    /// <summary>
    /// Load interstitial ad.
    /// </summary>
    public void LoadInterstitial()
    {
        // interstitial must have been created by InitInterstitial, which happens only if
        // showInterstitial was true at init.
        if (showInterstitial && !interstitial.IsLoaded())
        {
            if (Application.internetReachability == NetworkReachability.NotReachable) { return; }
            interstitialCount = 0;
            interstitial.LoadAd(new AdRequest.Builder().Build());
        }
    }

    public void LoadRewardVideo()
    {
        if (showRewardVideo && !rewardVideo.IsLoaded())
        {
            if (Application.internetReachability == NetworkReachability.NotReachable) { return; }
            rewardCount = 0;
            rewardVideo.LoadAd(new AdRequest.Builder().Build(), admob.rewardVideo);
        }
    }

    public void HideBanner()
    {
        bannerView?.Hide();
    }

    public void RemoveBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
            bannerView.Destroy();
        }
    }

    bool admobReward = false;

    public bool testMode;
    string unityAdsID;


    void InitAdmob()
    {
        #region banner set up

#if UNITY_IOS
        admob = admobIOS;
#else
        admob = admobAndroid;
#endif

        #endregion


        #region unity vide setup

        string gameID = "YOUR_UNITY_ADS_GAME_ID";
        // The Init methods must run before any Load, since the Load methods call into the objects
        // they create.
        InitBanner();
        InitInterstitial(false);
        InitRewardVideo();

        Advertisement.Initialize(gameID, false);

        Debug.Log("Unity Ads initialized: " + Advertisement.isInitialized);

        // With autoLoad off, nothing loads until Load or a Show method is called.
        if (autoLoad)
        {
            LoadBanner();
            LoadInterstitial();
            LoadRewardVideo();
        }
        #endregion
    }

    /// <summary>
    /// Loads each of bannerView, interstitial and rewardVideo that init created. Unlike the Load
    /// methods, this ignores the show flags and doesn't reset the retry counters.
    /// </summary>
    void RenewAdmob()
    {
        bannerView?.LoadAd(new AdRequest.Builder().Build());
        interstitial?.LoadAd(new AdRequest.Builder().Build());
        rewardVideo?.LoadAd(new AdRequest.Builder().Build(), admob.rewardVideo);
    }


    public bool IsRewardVideoLoaded()
    {
        // Refers to the AdMob reward video only.
        return showRewardVideo && rewardVideo.IsLoaded() && Application.internetReachability != NetworkReachability.NotReachable;
    }
    static bool callOnce = false;
    /// <summary>
    /// callOnce is static, so only the first AdManager ever initializes ads. Later copies, for
    /// example from reloading a scene, destroy their own GameObject.
    /// </summary>
    void Awake()
    {
        if (!callOnce)
        {
            callOnce = true;

            InitAdmob();

            network = Application.internetReachability;
        }
        else
        {
            Destroy(gameObject);
        }
    }



    /// <summary>
    /// network follows the connection. RenewAdmob runs on each step from NotReachable to any
    /// connection.
    /// </summary>
    void FixedUpdate()
    {
        if (network == NetworkReachability.NotReachable)
        {
            network = Application.internetReachability;
            if (network != NetworkReachability.NotReachable)
            {
                RenewAdmob();
            }
        }
        else
        {
            network = Application.internetReachability;
        }
    }

    /// <summary>
    /// Show ad with ad tag zone
    /// tag zone is optional for unity ads
    /// </summary>
    /// <param name="adCallBackAction">Ad call back action.</param>
    /// <param name="zone">Zone.</param>
    public void ShowVideoAd(System.Action<ShowResult> adCallBackAction = null, string zone = "")
    {
        if (string.IsNullOrEmpty(zone))
            zone = null;
        ShowOptions showOption = new ShowOptions();

        if (adCallBackAction == null)
            showOption.resultCallback = DefaultAdCallBackHandler;
        else
            showOption.resultCallback = adCallBackAction;

        if (Advertisement.IsReady(zone))
        {
            Debug.Log("Showing ad for zone: " + zone);
            Advertisement.Show(zone, showOption);
        }
        else
        {
            Debug.LogWarning("Ad was not ready. Zone: " + zone);
        }

    }

    /// <summary>
    /// Every result restores Time.timeScale to 1.
    /// </summary>
    void DefaultAdCallBackHandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Failed:
                Time.timeScale = 1;
                break;
            case ShowResult.Finished:
                Time.timeScale = 1;
                break;
            case ShowResult.Skipped:
                Time.timeScale = 1;
                break;
        }

    }

    #region visual
    public bool showBanner = true;
    public bool showInterstitial = true;
    public bool showRewardVideo = true;
    string message = string.Empty;
    string bannerStatus = string.Empty;
    string interstitialStatus = string.Empty;
    string rewardVideoStatus = string.Empty;

    public void ShowMessage(string message)
    {
        this.message = message;
    }


    public void OnGUI()
    {
        if (!testMode) return;
        int w = Screen.width;
        int h = Screen.height;


        GUIStyle style = new GUIStyle();

        style.alignment = TextAnchor.UpperLeft;
        // Text is 2% of screen height. On a 1080-pixel screen that is 21 with integer division.
        // Labels stack upward in 21.6-pixel steps, at y 1047.6, 1026, 1004.4 and 982.8.
        style.fontSize = h * 2 / 100;
        style.normal.textColor = Color.white;
        GUI.Label(new Rect(0, h - 1.5f * h * 2f / 100f, w, h * 2 / 100), rewardVideoStatus, style);
        GUI.Label(new Rect(0, h - 2.5f * h * 2f / 100f, w, h * 2 / 100), interstitialStatus, style);
        GUI.Label(new Rect(0, h - 3.5f * h * 2f / 100f, w, h * 2 / 100), bannerStatus, style);
        GUI.Label(new Rect(0, h - 4.5f * h * 2f / 100f, w, h * 2 / 100), message, style);

    }
    #endregion
}
