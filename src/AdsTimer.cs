using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The rewarded ad's cooldown. Creates its own GameObject on first use and keeps it across scenes.
/// </summary>
public class AdsTimer : MonoBehaviour
{
    static AdsTimer _instance = null;
    public static AdsTimer Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject("_AdsTimer");
                DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<AdsTimer>();
            }
            return _instance;
        }
    }

    public bool AdsEnable = true;
    public event Action<bool> OnAdsEnableDelegate;
    public event Action<int> OnAdsTimerRunDelegate;

    int _leftSec;

    /// <summary>
    /// Turns the ad off for _adCoolTimeSec_result seconds.
    /// </summary>
    public void SetTimer()
    {
        AdsEnable = false;
        _leftSec = (int)DataManager.Instance._gameSettings._adCoolTimeSec_result;
    }

    public void StartTimer()
    {
        StopCoroutine("TimerRun");
        StartCoroutine("TimerRun");
    }

    IEnumerator TimerRun()
    {
        while (_leftSec > 0)
        {
            yield return new WaitForSeconds(1f);
            _leftSec--;
            if (OnAdsTimerRunDelegate != null)
                OnAdsTimerRunDelegate(_leftSec);
        }
        AdsEnable = true;
        if (OnAdsEnableDelegate != null)
            OnAdsEnableDelegate(true);
    }
}
