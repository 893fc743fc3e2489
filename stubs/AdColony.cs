// Stand-in for the AdColony ad network's Unity plugin, written from what AdColonyManager calls: a
// video is available for every zone id that was configured, and showing one raises the started and
// the finished events at once. No ad is fetched or played.
using System;
using System.Linq;

public class AdColonyAd
{
}

public static class AdColony
{
    public delegate void VideoFinishedWithInfoDelegate(AdColonyAd ad);

    public static event Action OnVideoStarted;
    public static event VideoFinishedWithInfoDelegate OnVideoFinishedWithInfo;

    static string[] zones = new string[0];

    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        zones = zoneIds;
    }

    public static bool IsVideoAvailable(string zoneId)
    {
        return !string.IsNullOrEmpty(zoneId) && zones.Contains(zoneId);
    }

    public static void ShowVideoAd(string zoneId)
    {
        Console.WriteLine("AdColony: video of zone " + zoneId);
        OnVideoStarted?.Invoke();
        OnVideoFinishedWithInfo?.Invoke(new AdColonyAd());
    }
}
