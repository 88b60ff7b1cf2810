/*
 * Keeps one Google Mobile Ads interstitial loading from Awake onward; the static Instance and
 * DontDestroyOnLoad let other scenes call ShowInterstatial, which shows the ad only when loaded
 * and then requests a fresh one either way.
 */
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Keeps an interstitial loaded and shows it when asked.
/// </summary>
public class AdMobAds : MonoBehaviour
{
    public static AdMobAds Instance;
    public string interstitialUnitId;

    InterstitialAd interstitial;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        RequestInterstitial();
    }

    void RequestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialUnitId);
        interstitial.LoadAd(new AdRequest());
    }

    public void ShowInterstatial()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        RequestInterstitial();
    }
}
