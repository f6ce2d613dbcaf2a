// Stand-in for the Google Mobile Ads plug-in: ads load on LoadAd and are watched to the end on Show;
// a destroyed interstitial loads no more.
namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) { }
    }

    public class InterstitialAd
    {
        bool loaded, destroyed;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { }
        /// <summary>
        /// Loads at once in this stub unless the ad was destroyed; the plug-in loads over the
        /// network and raises its load events later.
        /// </summary>
        public void LoadAd(AdRequest request) => loaded = !destroyed;
        public bool IsLoaded() => loaded;

        public void Destroy()
        {
            loaded = false;
            destroyed = true;
        }

        public void Show()
        {
            Console.WriteLine("Interstitial ad shown");
            loaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) => loaded = true;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            Console.WriteLine("Rewarded video ad shown");
            loaded = false;
            // The reward's type and amount are fixed and raised at once; in the plug-in they come
            // from the ad unit's settings.
            OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class CustomNativeTemplateAd { }
}
