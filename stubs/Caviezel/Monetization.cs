// Replacement for the Caviezel framework's store and ad systems; billing and every ad network are stand-ins: the store answers unpaid, ads print what shows.
using System;
using System.Collections.Generic;
using Caviezel.Core;
using Caviezel.Generic;

namespace Caviezel.Monetization
{
    public enum StoreType
    {
        Unity
    }

    [Serializable]
    public class StoreProductData
    {
        public string m_id;
    }

    public class PostPurchaseSuccessEv
    {
    }

    public class StoreManager : BaseSystem
    {
        public Messenger Messenger { get; } = new Messenger();
        public bool HasInitialized { get; private set; }
        // Billing is not reached: every answer is unpaid unless a test's own call sets this.
        public bool AnswersPaid { get; set; }

        public void InitStore(StoreProductData[] products, StoreType storeType)
        {
            HasInitialized = true;
        }

        public void PurchaseProduct(string id)
        {
            Answer("purchase of " + id);
        }

        public void RestorePurchase()
        {
            Answer("restore");
        }

        private void Answer(string request)
        {
            Console.WriteLine("store: " + request + " answered " + (AnswersPaid ? "paid" : "unpaid"));
            if (AnswersPaid)
            {
                Messenger.SendMessage(new PostPurchaseSuccessEv());
            }
        }
    }

    [Serializable]
    public class BaseAdData
    {
        public bool m_shouldLoad;
    }

    [Serializable]
    public class RewardFBData : BaseAdData
    {
    }

    [Serializable]
    public class InterstitialAdmobData : BaseAdData
    {
    }

    [Serializable]
    public class InterstitialFBData : BaseAdData
    {
    }

    [Serializable]
    public class InterstitialAppLovinData : BaseAdData
    {
    }

    [Serializable]
    public class UnityAdData : BaseAdData
    {
        public string GameId;
        public int m_showOrder;
    }

    [Serializable]
    public class BannerAdmobData
    {
        public string AppId;
        public string UnitId;
    }

    public class BaseAdProvider
    {
        private readonly string m_name;

        protected BaseAdProvider(string name)
        {
            m_name = name;
        }

        public void Show()
        {
            Console.WriteLine("ad: " + m_name + " shows");
        }
    }

    public class AdMobInterstitial : BaseAdProvider
    {
        public AdMobInterstitial(InterstitialAdmobData data) : base("AdMob interstitial")
        {
        }
    }

    public class FBAdsInterstitial : BaseAdProvider
    {
        public FBAdsInterstitial(InterstitialFBData data, AdInterstitialManager manager) : base("Facebook interstitial")
        {
        }
    }

    public class AppLovinInterstitial : BaseAdProvider
    {
        public AppLovinInterstitial(InterstitialAppLovinData data) : base("AppLovin interstitial")
        {
        }
    }

    public class FBAdsReward : BaseAdProvider
    {
        public FBAdsReward(RewardFBData data, AdRewardManager manager) : base("Facebook reward")
        {
        }
    }

    public class UnityAdReward : BaseAdProvider
    {
        public UnityAdReward(int showOrder) : base("Unity Ads reward")
        {
        }
    }

    public class AdRewardManager
    {
        private readonly List<BaseAdProvider> m_providers = new List<BaseAdProvider>();

        public void Add(BaseAdProvider provider)
        {
            m_providers.Add(provider);
        }
    }

    public class AdInterstitialManager
    {
        private readonly List<BaseAdProvider> m_providers = new List<BaseAdProvider>();
        private int m_frequency;
        private int m_intervals;

        public bool HasInitialized { get; private set; }

        public void Init(int frequency)
        {
            m_frequency = frequency;
            HasInitialized = true;
        }

        public void Add(BaseAdProvider provider)
        {
            m_providers.Add(provider);
        }

        public void AddInterval()
        {
            m_intervals++;
            if (m_intervals >= m_frequency)
            {
                m_intervals = 0;
                if (m_providers.Count > 0)
                {
                    m_providers[0].Show();
                }
            }
        }
    }

    public class AdSystem : BaseSystem
    {
        private readonly AdRewardManager m_rewardManager = new AdRewardManager();
        private readonly AdInterstitialManager m_interstitialManager = new AdInterstitialManager();

        public T GetManager<T>() where T : class
        {
            return m_rewardManager as T ?? m_interstitialManager as T;
        }
    }
}
