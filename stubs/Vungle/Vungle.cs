// Stand-in for the Vungle ad SDK (not on this machine): no ad is ever available, so none plays; loading
// an ad finds none, and pause and resume are accepted.
using System;
using UnityEngine;

public static class Vungle
{
    /// <summary>Raised when an ad of a placement has finished playing.</summary>
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;

    public static bool isAdvertAvailable(string placementID)
    {
        return false;
    }

    public static void loadAd(string placementID)
    {
        Debug.Log("Vungle: no ad to load for " + placementID);
    }

    public static void playAd(string placementID)
    {
        Debug.LogWarning("Vungle: no ad to play for " + placementID);
    }

    public static void setSoundEnabled(bool isEnabled)
    {
    }

    public static void onPause()
    {
    }

    public static void onResume()
    {
    }
}

public class AdFinishedEventArgs
{
    public bool IsCompletedView { get; set; }
}
