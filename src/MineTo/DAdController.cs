/*
 * Manages ads across scenes: at start it downloads a JSON config that sets first-video use, show
 * frequency and network priority, sets up Vungle and requests an interstitial. ShowInterstitial
 * counts its calls and shows an ad only on every frequency-th one, using a rewarded video for the
 * first shown slot when one is ready. ShowRewardVideo tries Vungle and Unity Ads in priority
 * order. Both networks' rewards end in RewardVideoCompleted, which passes the amount to
 * onVideoFinish subscribers. The settings are static, so every instance shares them and they
 * outlast scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using System;

namespace MineTo
{
    public class DAdController : MonoBehaviour
    {
        static bool disable = false;

        static bool isAlterAds = false;

        public string urlLink = "https://config.example/ads/settings.txt";
        static bool firstVideo = true;
        static int frequency = 1;

        /// <summary>
        /// Starts at -1 so the first ShowInterstitial call lands on 0 and shows an ad. After that
        /// it cycles through 0 to frequency-1.
        /// </summary>
        static int adcounter = -1;

        public static Action<int> onVideoFinish;

        /// <summary>
        /// 0 tries Vungle first and 1 tries Unity Ads first.
        /// </summary>
        static int priority = 0;

        // Use this for initialization
        void Start()
        {
            // Keeps this object and its Vungle event subscription alive across scene loads.
            DontDestroyOnLoad(gameObject);
            if (disable)
                return;
            StartCoroutine(GetAdValue());
            InitAds();
        }

        void InitAds()
        {
            // setting api keys
            Vungle.init("YOUR_VUNGLE_APP_ID", string.Empty, string.Empty);
            Vungle.onAdEndedEvent += OnAdEndedEvent;

            Invoke("FirstTimeVideoCache", .1f);
            CacheInterstitial();
        }

        IEnumerator GetAdValue()
        {
            WWW www = new WWW(urlLink);
            yield return www;
            // On a download error the defaults stay in force: first video on, frequency 1 and
            // Vungle first.
            if (string.IsNullOrEmpty(www.error))
            {
                string data = www.text;
                // Drops any text before the first brace so only the JSON object is parsed.
                data = data.Substring(data.IndexOf('{'));
                Debug.Log("Data: " + data);
                var json = MiniJsonExtensions.DictionaryFromJson(data);
                firstVideo = int.Parse(json["firstVideo"].ToString()) == 1;
                frequency = int.Parse(json["frequency"].ToString());
                // Any value other than UnityAds falls back to priority 0.
                priority = json["priority"].ToString().Equals("UnityAds") ? 1 : 0;
                Debug.Log("AdValue: " + firstVideo + " Frequency: " + frequency + " Priority: " + priority);
            }
        }

        void OnDestroy()
        {
            if (disable)
                return;

        }

        public static void CacheInterstitial()
        {
            // Skips the request while a cycle is under way (adcounter above 0), so a new
            // interstitial is requested only when the counter is -1 or 0.
            if (disable || adcounter > 0)
                return;
            GoogleMobileAdsDemoScript.instance.RequestInterstitial();
        }

        public static void ShowInterstitial()
        {
            if (disable)
                return;
            // With frequency 3 the counter goes 0, 1, 2, 0, and so on. Calls 1, 4 and 7 reach the
            // ad code and the others return here.
            adcounter = (adcounter + 1) % frequency;
            if (adcounter != 0)
                return;
            if (firstVideo)
            {
                if (Vungle.isAdvertAvailable() || Advertisement.IsReady())
                {
                    ShowRewardVideo();
                    // The flag clears only after a video starts. If neither network is ready, an
                    // interstitial is shown and the next shown slot tries a video again.
                    firstVideo = false;
                    return;
                }
            }
            GoogleMobileAdsDemoScript.instance.ShowInterstitial();
        }

        public static void ShowStikee()
        {
            if (disable)
                return;
        }

        public static void HideStikee()
        {
            if (disable)
                return;
        }

        void FirstTimeVideoCache()
        {
            CacheRewardVideo();
        }

        public static void CacheRewardVideo()
        {
            if (disable)
                return;
        }

        /// <summary>
        /// Returns true when either network started a video. Returns false when ads are disabled or
        /// neither network has one ready.
        /// </summary>
        public static bool ShowRewardVideo()
        {
            if (disable)
                return false;
            if (priority == 0)
            {
                if (!ShowVungleAds())
                {
                    return ShowUnityAds();
                }
                else
                {
                    return true;
                }
            }
            else
            {
                if (!ShowUnityAds())
                {
                    return ShowVungleAds();
                }
                else
                {
                    return true;
                }
            }
        }

        static bool ShowUnityAds()
        {
            if (Advertisement.IsReady())
            {
                Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = result =>
                    {
                        // Skipped or failed views give no reward.
                        if (result == ShowResult.Finished)
                        {
                            RewardVideoCompleted(50);
                        }
                    }});
                return true;
            }
            return false;
        }

        static bool ShowVungleAds()
        {
            if (Vungle.isAdvertAvailable())
            {
                // No callback is passed here. The reward for this path comes through Vungle's
                // ad-ended event, handled by OnAdEndedEvent.
                Vungle.playAdWithOptions(new Dictionary<string, object> {
                    { "incentivized", true }, 
                    { "orientation", true },
                    { "userTag", string.Empty },
                    { "placement", string.Empty },
                    { "alertTitle", string.Empty },
                    { "alertText", string.Empty },
                    { "closeText", string.Empty },
                    { "continueText", string.Empty },
                    { "immersive", true },
                    { "key1", string.Empty },
                    { "key2", string.Empty },
                    { "key3", string.Empty },
                    { "key4", string.Empty },
                    { "key5", string.Empty },
                    { "key6", string.Empty },
                    { "key7", string.Empty },
                    { "key8", string.Empty }
                });
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both networks end here: listeners on onVideoFinish get the amount, then the next video
        /// is asked to be cached.
        /// </summary>
        public static void RewardVideoCompleted(int amount)
        {
            if (onVideoFinish != null)
            {
                onVideoFinish(amount);
            }
            CacheRewardVideo();
        }

        void OnAdEndedEvent()
        {
            // Grants the same 50 as a finished Unity Ads view whenever Vungle reports that an ad
            // ended.
            RewardVideoCompleted(50);
        }



    }
}
