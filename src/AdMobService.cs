/*
 * Keeps a single persistent instance that initialises the mobile ads SDK and keeps an
 * interstitial, a menu interstitial and a rewarded video ad preloaded. Start initialises the SDK
 * first and then each ad. Each ad requests itself again after a failed load and after being
 * closed, so a fresh ad is loading after every showing. The interstitial Show methods show only an
 * ad that is already loaded and report this through their return value. The rewarded method
 * instead waits up to five seconds behind a loading canvas and then calls a fallback. loadTestAd
 * chooses between literal IDs written in the code and the Android IDs set in the inspector.
 */
using System;
using System.Collections;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdMobService : MonoBehaviour
    {
        public static AdMobService Instance { get; private set; }

        /// <summary>
        /// The setters stay private; both interstitial properties are replaced with new objects
        /// each time their ad is closed.
        /// </summary>
        public RewardBasedVideoAd RewardBasedVideoAd { get; private set; }
        public InterstitialAd InterstitialAd { get; private set; }
        public InterstitialAd MenuInterstitialAd { get; private set; }

        [Space(10)]
        [SerializeField] private GameObject adLoadingCanvas = null;

        [Header("Ids For Android")]
        [SerializeField] private string and_appId;
        [SerializeField] private string and_interstitialAdId;
        [SerializeField] private string and_menuInterstitialAdId;
        [SerializeField] private string and_rewardedAdId;

        [Header("Ids For Ios")]
        [SerializeField] private string ios_appId;
        [SerializeField] private string ios_interstitialAdId;
        [SerializeField] private string ios_menuInterstitialAdId;
        [SerializeField] private string ios_rewardedAdId;

        /// <summary>
        /// When true, every ad uses the literal IDs in the Initialise and Request methods instead
        /// of the inspector values.
        /// </summary>
        [SerializeField]
        private bool loadTestAd = true;

        /// <summary>
        /// The first instance to wake becomes Instance and survives scene loads, and any later copy
        /// destroys its own GameObject.
        /// </summary>
        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(this.gameObject);
            }
            else if (Instance != this)
            {
                Destroy(this.gameObject);
            }
        }
        void Start()
        {
            MobileAds.SetiOSAppPauseOnBackground(true);

            // The SDK is initialised before any ad object is created or requested.
            InitialiseApp();
            InitialiseInterstitialAd();
            InitialiseMenuInterstitialAd();
            InitialiseRewardBasedVideoAd();
        }


        private void InitialiseApp()
        {
            // The placeholder is always overwritten by one of the two branches below.
            string appId = "unexpected_platform";
            if (loadTestAd)
            {
                appId = "ca-app-pub-3940256099942544~3347511713";
            }
            else
            {
                appId = and_appId;
            }

            MobileAds.Initialize(appId);
        }

        private void InitialiseInterstitialAd()
        {
            string interstitialAdId = "unexpected_platform";
            if (loadTestAd)
            {
                interstitialAdId = "ca-app-pub-3940256099942544/1033173712";
            }
            else
            {
                interstitialAdId = and_interstitialAdId;
            }

            // When this runs again after a close, the previous ad is destroyed before its
            // replacement is created, so only one interstitial object is held at a time.
            if (this.InterstitialAd != null)
            {
                this.InterstitialAd.Destroy();
            }

            this.InterstitialAd = new InterstitialAd(interstitialAdId);

            // A failed load requests again immediately, with no delay or retry count.
            this.InterstitialAd.OnAdFailedToLoad += (sender, args) =>
            {
                RequestInterstitialAd();
            };

            // This re-runs the whole setup: the closed ad is destroyed, a new object gets fresh
            // handlers, and a new load is requested.
            this.InterstitialAd.OnAdClosed += (sender, args) =>
            {
                // 広告閉じたらインスタンス破棄
                InitialiseInterstitialAd();
            };

            // Loading starts now; IsLoaded only turns true later, once the SDK reports success.
            RequestInterstitialAd();
        }

        /// <summary>
        /// Loads a default request into whatever object InterstitialAd holds at the moment of the
        /// call.
        /// </summary>
        private void RequestInterstitialAd()
        {
            var request = new AdRequest.Builder().Build();
            this.InterstitialAd.LoadAd(request);
        }

        /// <summary>
        /// 何回かyield return nullを使って時間を稼ぎ、広告ロード成功したら広告を再生する
        /// ロード失敗しても最低限の猶予時間は稼ぐ
        /// IEnumeratorの引数に_IfNotReadyAndLoadFailedを渡し、ショーに失敗したときは従来通りのシーン遷移が行えるようにする
        /// </summary>
        private IEnumerator WaitForInterstitialAd(float _duration, Action _IfNotReadyAndLoadFailed)
        {
            if (adLoadingCanvas != null)
            {
                adLoadingCanvas.SetActive(true);
            }

            // Example: with _duration 5 at 60 fps, timer grows by about 0.0167 per frame, so the
            // loop polls for roughly 300 frames before giving up.
            float timer = 0f;
            while (!this.InterstitialAd.IsLoaded())
            {
                timer += Time.deltaTime;
                if (timer > _duration)
                {
                    break;
                }
                yield return null;
            }

            if (adLoadingCanvas != null)
            {
                adLoadingCanvas.SetActive(false);
            }

            // 広告ロードできていたら広告を再生（できていなかったら処理を終了）
            if (this.InterstitialAd.IsLoaded())
            {
                this.InterstitialAd.Show();
            }
            else
            {
                // The fallback runs only when no ad loaded before the deadline; when an ad is
                // shown, it is not called.
                _IfNotReadyAndLoadFailed();
            }
        }

        //===========

        private void InitialiseMenuInterstitialAd()
        {
            // Mirrors the interstitial setup with its own ID and object, so the two interstitials
            // load, close and reload independently.
            string menuInterstitialAdId = "unexpected_platform";
            if (loadTestAd)
            {
                menuInterstitialAdId = "ca-app-pub-3940256099942544/1033173712";
            }
            else
            {
                menuInterstitialAdId = and_menuInterstitialAdId;
            }

            if (this.MenuInterstitialAd != null)
            {
                this.MenuInterstitialAd.Destroy();
            }

            this.MenuInterstitialAd = new InterstitialAd(menuInterstitialAdId);

            this.MenuInterstitialAd.OnAdFailedToLoad += (sender, args) =>
            {
                RequestMenuInterstitialAd();
            };

            this.MenuInterstitialAd.OnAdClosed += (sender, args) =>
            {
                // 広告閉じたらインスタンス破棄
                InitialiseMenuInterstitialAd();
            };

            RequestMenuInterstitialAd();
        }

        private void RequestMenuInterstitialAd()
        {
            var request = new AdRequest.Builder().Build();
            this.MenuInterstitialAd.LoadAd(request);
        }

        /// <summary>
        /// Same polling and fallback as WaitForInterstitialAd, applied to the menu ad.
        /// </summary>
        private IEnumerator WaitForMenuInterstitialAd(float _duration, Action _IfNotReadyAndLoadFailed)
        {
            adLoadingCanvas.SetActive(true);

            float timer = 0f;
            while (!this.MenuInterstitialAd.IsLoaded())
            {
                timer += Time.deltaTime;
                if (timer > _duration)
                {
                    break;
                }
                yield return null;
            }

            adLoadingCanvas.SetActive(false);

            // 広告ロードできていたら広告を再生（できていなかったら処理を終了）
            if (this.MenuInterstitialAd.IsLoaded())
            {
                this.MenuInterstitialAd.Show();
            }
            else
            {
                _IfNotReadyAndLoadFailed();
            }
        }

        //===========

        private void InitialiseRewardBasedVideoAd()
        {
            // Get singleton reward based video ad reference.
            this.RewardBasedVideoAd = RewardBasedVideoAd.Instance;

            // The rewarded ad is one SDK-wide object rather than one per load, so its handlers are
            // attached once, and the unit ID is passed with every LoadAd call instead of at
            // construction.
            this.RewardBasedVideoAd.OnAdFailedToLoad += (sender, args) =>
            {
                // 失敗したら、リクエスト
                RequestRewardBasedVideoAd();
            };

            this.RewardBasedVideoAd.OnAdClosed += (sender, args) =>
            {
                // 閉じたら次の広告をリクエスト
                RequestRewardBasedVideoAd();
            };

            // Together with the two handlers above, this keeps a rewarded load in flight after
            // startup, after each failure and after each close.
            this.RequestRewardBasedVideoAd();
        }

        private void RequestRewardBasedVideoAd()
        {
            string rewardedAdId = "unexpected_platform";

            if (loadTestAd)
            {
                // Test ad
                rewardedAdId = "ca-app-pub-3940256099942544/5224354917";
            }
            else
            {
                rewardedAdId = and_rewardedAdId;
            }

            var request = new AdRequest.Builder().Build();
            this.RewardBasedVideoAd.LoadAd(request, rewardedAdId);
        }

        /// <summary>
        /// Started only by ShowRewardedAd, which passes a five-second limit.
        /// </summary>
        private IEnumerator WaitForRewardBasedVideoAd(float _duration, Action _IfNotReadyAndLoadFailed)
        {
            adLoadingCanvas.SetActive(true);

            float timer = 0f;
            while (!this.RewardBasedVideoAd.IsLoaded())
            {
                timer += Time.deltaTime;
                if (timer > _duration)
                {
                    break;
                }
                yield return null;
            }

            adLoadingCanvas.SetActive(false);

            // 広告ロードできていたら広告を再生（できていなかったら処理を終了）
            if (this.RewardBasedVideoAd.IsLoaded())
            {
                // Showing the ad here ends the coroutine without calling the fallback.
                this.RewardBasedVideoAd.Show();
            }
            else
            {
                _IfNotReadyAndLoadFailed();
            }
        }

        /// <summary>
        /// Returns false at once when nothing is loaded; it neither waits nor requests, relying on
        /// the reload handlers to have a load in progress.
        /// </summary>
        public bool ShowInterstitialAd()
        {
            if (this.InterstitialAd.IsLoaded())
            {
                this.InterstitialAd.Show();
                return true;
            }
            return false;
        }

        public bool ShowMenuInterstitialAd()
        {
            if (this.MenuInterstitialAd.IsLoaded())
            {
                this.MenuInterstitialAd.Show();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows immediately if loaded; otherwise it starts the wait coroutine on this component,
        /// which shows the ad if it loads within 5 seconds or else calls the given action.
        /// </summary>
        public void ShowRewardedAd(Action _IfNotReadyAndLoadFailed)
        {
            if (this.RewardBasedVideoAd.IsLoaded())
            {
                this.RewardBasedVideoAd.Show();
            }
            else
            {
                StartCoroutine(WaitForRewardBasedVideoAd(5f, _IfNotReadyAndLoadFailed));
            }
        }
    }
