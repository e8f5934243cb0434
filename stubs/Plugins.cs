// Stands in for the device and service plug-ins the game links on a phone: local notifications,
// the ad SDK, Firebase analytics and Google Play Games sign-in. There is no device or network here;
// each one prints what it would do (tags [notification], [ad], [event], [sign-in]).
using System;
using System.Globalization;
using UnityEngine;

// Local notifications (Android/iOS notification plug-in).
public static class LocalNotification
{
    public static void SendNotification(int id, TimeSpan delay, string title, string message)
    {
        string seconds = delay.TotalSeconds.ToString(CultureInfo.InvariantCulture);
        Debug.Log("[notification] schedule #" + id + " in " + seconds + " s: " + title + " - " + message);
    }

    public static void CancelNotification(int id)
    {
        Debug.Log("[notification] cancel #" + id);
    }
}

// Ad network SDK (interstitials and rewarded videos), used as Singleton<AdSdk>.Instance.
public class AdSdk : MonoBehaviour
{
    public int cardState;
    public int helpCount;       // hints earned by watching rewarded videos
    public int daily_index;

    public void showFullAds(string key, string placement)
    {
        Debug.Log("[ad] interstitial " + key + "/" + placement);
    }

    // No video plays here; it counts as watched to the end.
    public void showVedioAds()
    {
        helpCount += 1;
        Debug.Log("[ad] rewarded video");
    }
}

// Firebase analytics, used as Singleton<FireBaseStats>.Instance.
public class FireBaseStats : MonoBehaviour
{
    public void SendEvent(string category, string action, string label)
    {
        Debug.Log("[event] " + category + "/" + action + "/" + label);
    }
}

// Google Play Games sign-in: no account service here, so it always refuses.
public static class PlayGamesSignIn
{
    public static void Authenticate(Action<bool> done)
    {
        Debug.Log("[sign-in] refused");
        if (done != null) done(false);
    }
}
