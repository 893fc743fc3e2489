/*
 * Wraps AdColony video ads in one persistent manager that configures the SDK at start with the
 * Android app id and every zone's Android id. Callers pass a zone name to Show, which puts up a
 * localized preloader, subscribes a one-shot finish handler and starts a coroutine that polls for
 * an ad. The preloader comes down when a video starts or when every check finds no ad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdColonyManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; GetZoneIdFromName and Show read it, so they need a manager that has
    /// already run Awake.
    /// </summary>
    static AdColonyManager _instance = null;
    public static AdColonyManager instance {
        get {
            return _instance;
        }
    }
    [Serializable]
    public struct ZoneId {
        public string zoneName;
        public string zoneId_iOS;
        public string zoneId_AOS;
    }
    public string _appVersion;
    /// <summary>
    /// Always yields the Android id; the setter discards anything assigned.
    /// </summary>
    public string _appId {
        get {
            return _appId_AOS;
        }
        private set { }
    }
    public string _store;
    public string _appId_iOS;
    public string _appId_AOS;
    public ZoneId[] _zoneIds;

    /// <summary>
    /// Linear search in which the first zone with a matching name wins; an unknown name gives an
    /// empty string.
    /// </summary>
    public static string GetZoneIdFromName(string zoneName) {
        string retVal = string.Empty;
        for(int i = 0; i < _instance._zoneIds.Length; i++) {
            if(_instance._zoneIds[i].zoneName == zoneName) {
                retVal = _instance._zoneIds[i].zoneId_AOS;
                break;
            }
        }
        return retVal;
    }
    string[] GetZoneIds() {
        // One entry per configured zone, in the same order.
        string[] retVal = new string[_zoneIds.Length];
        for(int i = 0; i < retVal.Length; i++) {
            retVal[i] = _zoneIds[i].zoneId_AOS;
        }
        return retVal;
    }

    /// <summary>
    /// Keeps the first manager across scene loads and destroys the whole GameObject of any later
    /// copy.
    /// </summary>
    private void Awake() {
        if(_instance == null) {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }
    void init() {
        AdColony.Configure(_appVersion, _appId, GetZoneIds());
    }
    /// <summary>
    /// Configures AdColony, then subscribes the handler that hides the preloader when any ad video
    /// begins.
    /// </summary>
    void Start() {
        init();
        AdColony.OnVideoStarted += VideoStartedDelegate; //광고 영상이 보여질 때 
    }

    public static void Show(string zoneName, Action<AdColonyAd> successCallback = null, Action failedCallback = null) {
        MacaronSDK.Preloader.ShowPreloader(LocalTextData.GetLocalText("TEXT_WAIT_AD_1",DataManager.Instance._languageKey), LocalTextData.GetLocalText("TEXT_WAIT_AD_2", DataManager.Instance._languageKey));

        AdColony.VideoFinishedWithInfoDelegate VideoFinishedWithInfoDelegate = null;
        // The handler unsubscribes itself first so it fires once per Show call; a Show that finds no
        // ad takes it off too, so it cannot fire on a later ad.
        VideoFinishedWithInfoDelegate = (AdColonyAd info) => {
            AdColony.OnVideoFinishedWithInfo -= VideoFinishedWithInfoDelegate;

            if(successCallback != null) {
                successCallback(info);
            }
        };
        AdColony.OnVideoFinishedWithInfo += VideoFinishedWithInfoDelegate;

        string zoneId = GetZoneIdFromName(zoneName);
        // Three checks one second apart; the lambda runs only if all three find no ad.
        _instance.StartCoroutine(_instance.CoRetryShow(zoneId, 3, 1.0f, () => {
            AdColony.OnVideoFinishedWithInfo -= VideoFinishedWithInfoDelegate;
            if(failedCallback != null) {
                failedCallback();
            }
        }));
    }
    IEnumerator CoRetryShow(string zoneId, int retryCount, float delay, Action failedCallback = null) {
        // With 3 retries and a 1 s delay, the checks run at 0 s, 1 s and 2 s, and the first
        // available ad is shown at once.
        for(int i = 0; i < retryCount; i++) {
            if(AdColony.IsVideoAvailable(zoneId)) {
                Debug.Log(string.Format("[AdColonyManager - Show - retryCount {0}] ZoneId : {1}", (i + 1), zoneId));
                Debug.Log("Show");
                AdColony.ShowVideoAd(zoneId);
                break;
            } else if(i == retryCount - 1) {
                // No ad came, so the preloader that Show put up goes again.
                MacaronSDK.Preloader.HidePreloader();
                if(failedCallback != null) {
                    failedCallback();
                }
            }
            // Also reached after the last failed check, so failure is reported before one more
            // wait.
            yield return new WaitForSeconds(delay);
        }
        yield break;
    }

    public void VideoStartedDelegate() {
        MacaronSDK.Preloader.HidePreloader();
    }

    // Update is called once per frame
    void Update()
    {
		
	}
}
