// Stand-in for the ad network's interstitial (GoogleMobileAds.Api): it loads at once and records
// what it was asked to show; no ad is fetched or drawn.
namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class InterstitialAd
    {
        public static int shownCount;
        bool loaded;

        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { loaded = true; }
        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            shownCount++;
            loaded = false;
            UnityEngine.Debug.Log("Interstitial ad shown");
        }
    }
}
