using System;

/// <summary>
/// Plays a rewarded video through AdColonyManager.
/// </summary>
public class AdSwitcherManager
{
    /// <summary>
    /// zoneIndex picks a configured zone; -1 takes the first.
    /// </summary>
    public static void Show(Action completeAction, Action failedAction, int zoneIndex)
    {
        string zoneName = AdColonyManager.instance._zoneIds[Math.Max(zoneIndex, 0)].zoneName;
        AdColonyManager.Show(zoneName, (AdColonyAd ad) => completeAction(), failedAction);
    }
}
