// Stand-ins for the Unity Ads and Google Mobile Ads SDKs: no ad service is reached; they print what a player would see.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Initialize(string gameId)
        {
            Console.WriteLine("unity ads: initialised with game id " + gameId);
        }
    }
}

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        internal static string s_appId;

        public static void Initialize(string appId)
        {
            s_appId = appId;
            Console.WriteLine("mobile ads: initialised with app id " + appId);
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        private readonly string m_unitId;
        private readonly AdPosition m_position;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            m_unitId = adUnitId;
            m_position = position;
        }

        public void LoadAd(AdRequest request)
        {
            // The real SDK reports a load later, after its network request. This stub answers at
            // once and fails only when the app or unit id is null or empty.
            string missing = string.IsNullOrEmpty(MobileAds.s_appId) ? "app id" : string.IsNullOrEmpty(m_unitId) ? "unit id" : null;
            if (missing != null)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "banner failed to load: no " + missing });
                return;
            }
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
            // The SDK shows a banner once it loads.
            Show();
        }

        public void Show()
        {
            Console.WriteLine("banner " + m_unitId + ": shown at the " + m_position.ToString().ToLowerInvariant());
        }

        public void Hide()
        {
            Console.WriteLine("banner " + m_unitId + ": hidden");
        }

        public void Destroy()
        {
            Console.WriteLine("banner " + m_unitId + ": destroyed");
        }
    }
}
