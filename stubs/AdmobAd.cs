// Stand-in for the AdMob ad plugin: no ad network is reached; a request is printed.
using System;

public class AdmobAd
{
    static readonly AdmobAd instance = new AdmobAd();

    public static AdmobAd Instance() => instance;

    public void LoadInterstitialAd() => Console.WriteLine("Interstitial ad requested");
}
