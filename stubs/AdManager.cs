// Stand-in of the ad service (banner and interstitial ads): it shows nothing and writes one line
// for each call; its interstitial closes at once, and the level "game" then restarts. It never
// sets the "ad" setting.
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public void RequestBanner() { Console.WriteLine("ad: banner requested"); }

    public void RequestInterstitial() { Console.WriteLine("ad: interstitial requested"); }

    public void ShowInterstitial()
    {
        Console.WriteLine("ad: interstitial shown and closed");
        Application.LoadLevel("game");
    }
}
