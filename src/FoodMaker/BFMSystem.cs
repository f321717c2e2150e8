/*
 * Central game service shared by the scenes: it holds the sound on/off setting, the remove-ads
 * purchase state and ad setup. StartSystem wires in the store, ad, persistence and audio systems,
 * restores the saved volume and starts the background sound if it isn't playing. When IAP is on
 * and ads are still wanted, it also registers rewarded and interstitial providers and loads a
 * bottom banner. Scene changes and BFMAdCounter both feed interval ticks to the interstitial
 * manager. A successful purchase marks everything unlocked, saves, and hides the banner.
 */
using Caviezel;
using Caviezel.Generic;
using Caviezel.Audio;
using Caviezel.Core;
using Caviezel.Monetization;
using Caviezel.Pretend;
using Caviezel.Serialization;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Dravatia.FoodMaker
{
    public class BFMSystem : PtdSystem, IObserver<PostPurchaseSuccessEv>
    {
        public string MoreGameLink
        {
            get
            {
                return MoreAndroid1;
            }
        }

        [Header("More Games Link")]
        public string MoreAndroid1 = "https://play.google.com/store/apps/details?id=com.example.moregames&hl=en";
        public string MoreIOS1 = "https://itunes.apple.com/us/app/more-games/id000000000?mt=8";

        [Header("IAP")]
        public bool m_iapOn;
        [ConditionalHide("m_iapOn", true)]
        public StoreProductData m_removeAdsProduct;

        [Header("ADS")]
        [Header("REWARDED")]
        [ConditionalHide("m_iapOn", true)]
        public RewardFBData m_rewardFb;
        [ConditionalHide("m_iapOn", true)]
        public UnityAdData m_rewardUnity;
        [Header("INTERSTITIAL")]
        [ConditionalHide("m_iapOn", true)]
        public int m_interstitialAdsFrequency = 3;
        [ConditionalHide("m_iapOn", true)]
        public InterstitialAdmobData m_interstitialAdmob;
        [ConditionalHide("m_iapOn", true)]
        public InterstitialFBData m_interstitialFacebook;
        [ConditionalHide("m_iapOn", true)]
        public InterstitialAppLovinData m_interstitialAppLovin;

        [Header("BANNER")]
        public BannerAdmobData m_bannerAdmob; 


        private AdSystem m_adsSystem;
        private AdInterstitialManager m_interstitialManager;
        private SfxManager m_sfxManager;

        private GamePersisters m_persisters;
        private PtdPersister m_ptdPersister;

        private const string m_bgmName = "background";

        private StoreManager m_store;
        private BannerView m_banner;
        /// <summary>
        /// Set only by the banner's loaded callback and cleared when a banner is replaced.
        /// ShowBanner does nothing until it is true, so hiding before the ad loads has no effect.
        /// </summary>
        private bool m_bannerLoaded;

        public void ShowBanner(bool show)
        {
            if (!m_bannerLoaded) return;
            if (show)
            {
                m_banner.Show();
            }
            else
            {
                m_banner.Hide();
            }
        }

        public bool IsSoundOn
        {
            get
            {
                // Any volume above zero counts as on; the setter only ever writes 1 or 0.
                return m_sfxManager.Volume > 0;
            }
            set
            {
                m_sfxManager.Volume = value ? 1 : 0;
                // Kept in the persister, which StartSystem reads the volume from.
                m_ptdPersister.SoundVolume = m_sfxManager.Volume;
                m_persisters.SaveAll();
            }
        }

        public bool ShouldShowAds()
        {
            // Ads depend on IAP being enabled. With m_iapOn false this returns false, so no ads
            // are set up or counted. A saved purchase (IsAllUnlocked) also turns them off.
            if (!m_iapOn || m_ptdPersister.IsAllUnlocked)
            {
                return false;
            }
            return true;
        }

        public void RestorePurchase()
        {
            m_store.RestorePurchase();
        }

        public void RemoveAds()
        {
            m_store.PurchaseProduct(m_removeAdsProduct.m_id);
        }

        public void IncrementAdCounter()
        {
            if (ShouldShowAds())
            { 
                // The check matters because m_interstitialManager is assigned in StartSystem only
                // when ads were wanted at that time.
                m_interstitialManager.AddInterval();
            }
        }

        public void ReceiveMessage(PostPurchaseSuccessEv ev)
        {
            // Any successful purchase is treated as the remove-ads purchase; the store is
            // initialized with only that product here. Saving at once keeps the unlock across
            // restarts, and hiding the banner takes effect only if it had loaded.
            m_ptdPersister.IsAllUnlocked = true;
            m_persisters.SaveAll();
            ShowBanner(false);
        }

        public override void StartSystem(CavEngine gameEngine)
        {
            base.StartSystem(gameEngine);

            m_store = gameEngine.GetSystem<StoreManager>();
            // This subscription is how ReceiveMessage gets purchase results.
            m_store.Messenger.AddObserver(this);
            m_adsSystem = gameEngine.GetSystem<AdSystem>();
            m_persisters = gameEngine.GetSystem<GamePersisters>();
            m_ptdPersister = m_persisters.GetPersister<PtdPersister>();

            m_sfxManager = gameEngine.GetSystem<AudioSystem>().GetManager<SfxManager>();
            // Order matters: m_ptdPersister is read here, so it must be fetched above.
            m_sfxManager.Volume = m_ptdPersister.SoundVolume;
            // Skipped when the sound is already playing, for example when StartSystem runs again,
            // so the track isn't started over.
            if (!m_sfxManager.IsSoundPlaying(m_bgmName))
            {
                m_sfxManager.PlaySound(m_bgmName, -1, 0f, false, null);
            }

            if (m_iapOn)
            {
                // Store and interstitial setup are guarded by HasInitialized, so repeated
                // StartSystem calls do not initialize them twice.
                if (!m_store.HasInitialized)
                {
                    print("init store");
                    m_store.InitStore(new StoreProductData[] { m_removeAdsProduct }, StoreType.Unity);
                }
                
                // Evaluated after the store setup, so a player who has already unlocked everything
                // gets no ad providers and no banner.
                if (ShouldShowAds())
                {
                    var rewardManager = m_adsSystem.GetManager<AdRewardManager>();
                    if (m_rewardFb.m_shouldLoad)
                    {
                        rewardManager.Add(new FBAdsReward(m_rewardFb, rewardManager));
                    }
                    if (m_rewardUnity.m_shouldLoad)
                    {
                        Advertisement.Initialize(m_rewardUnity.GameId);
                        rewardManager.Add(new UnityAdReward(m_rewardUnity.m_showOrder));
                    }

                    m_interstitialManager = m_adsSystem.GetManager<AdInterstitialManager>();
                    if (!m_interstitialManager.HasInitialized)
                    {
                        m_interstitialManager.Init(m_interstitialAdsFrequency);
                        if (m_interstitialAdmob.m_shouldLoad)
                        {
                            m_interstitialManager.Add(new AdMobInterstitial(m_interstitialAdmob));
                        }
                        if (m_interstitialFacebook.m_shouldLoad)
                        {
                            m_interstitialManager.Add(new FBAdsInterstitial(m_interstitialFacebook, m_interstitialManager));
                        }
                        if (m_interstitialAppLovin.m_shouldLoad)
                        {
                            m_interstitialManager.Add(new AppLovinInterstitial(m_interstitialAppLovin));
                        }
                    }

                    // Trim drops stray whitespace from the ids entered in the inspector.
                    MobileAds.Initialize(m_bannerAdmob.AppId.Trim());
                    var request = new AdRequest.Builder().Build();
                    // A restart replaces the banner: the previous one is destroyed, and nothing
                    // counts as loaded until the new one loads.
                    if (m_banner != null)
                    {
                        m_banner.Destroy();
                        m_bannerLoaded = false;
                    }
                    m_banner = new BannerView(m_bannerAdmob.UnitId.Trim(), AdSize.SmartBanner, AdPosition.Bottom);
                    // Only this callback makes ShowBanner usable. A load failure just logs the
                    // message and leaves the banner unshowable.
                    m_banner.OnAdLoaded += (object sender, System.EventArgs args) =>
                    {
                        m_bannerLoaded = true;
                    };
                    m_banner.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs e) =>
                    {
                        print(e.Message);
                    };
                    m_banner.LoadAd(request);
                }
            }
        }

        public override void OnChangeScene(int index)
        {
            base.OnChangeScene(index);
            if (!ShouldShowAds())
            {
                return;
            }
            // Each scene change counts as one interval toward the next interstitial, the same tick
            // BFMAdCounter adds through IncrementAdCounter.
            m_interstitialManager.AddInterval();
        }

        public override bool CanOpenScene(string id)
        {
            return true;
        }
    }
}
