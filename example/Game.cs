// The start: plays Unity's part. It builds what the scenes would hold, starts the engine and both scenes, and turns typed commands into clicks, touches and frames.
using System;
using System.Globalization;
using Caviezel;
using Caviezel.Audio;
using Caviezel.Core;
using Caviezel.Monetization;
using Caviezel.Pretend;
using Caviezel.Serialization;
using Caviezel.UI;
using Dravatia.IceCream;
using UnityEngine;
using UnityEngine.UI;

namespace Dravatia.FoodMaker.Example
{
    /// <summary>
    /// Holds the systems and scene components built in the constructor. Start has to run before
    /// Command, because Start hands the engine and the play controller to the components that the
    /// commands then drive. Nothing here stops Start from running twice, and each call starts every
    /// system and both scenes again.
    /// </summary>
    public class Game
    {
        // A frame of the play scene, as at 50 frames a second.
        private const float m_frameTime = 0.02f;
        /// <summary>
        /// These are the only names that Command will invoke through reflection, so a typed click
        /// cannot reach any other public method of BFMMenu. The names must match exactly, including
        /// case.
        /// </summary>
        private static readonly string[] s_menuButtons = { "ToGame", "OnMoreGames1", "ToggleSound", "RemoveAds", "RestorePurchase" };

        /// <summary>
        /// The tests reach these fields to set inspector values between construction and Start, and
        /// to read state afterwards.
        /// </summary>
        public readonly BFMSystem System;
        public readonly StoreManager Store;
        public readonly BFMMenu Menu;
        public readonly BFMScoop Scoop;
        public readonly BFMPopsicle Popsicle;
        public readonly BFMAdCounter AdCounter;

        private readonly CavEngine m_engine;
        private readonly SceneStarter m_menuScene;
        private readonly SceneStarter m_playScene;
        /// <summary>
        /// Kept apart from m_playScene so that Command can broadcast events straight to the play
        /// scene's components.
        /// </summary>
        private readonly PtdGameController m_playController;

        /// <summary>
        /// Runs until standard input ends, when ReadLine gives null. Each line is one command, and
        /// saves go to save.json in the working directory.
        /// </summary>
        public static void Main()
        {
            var game = new Game("save.json");
            game.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                game.Command(line);
            }
        }

        public Game(string savePath)
        {
            var systems = new GameObject("systems");
            Store = systems.AddComponent<StoreManager>();
            var persisters = systems.AddComponent<GamePersisters>();
            // Set before Start, since GamePersisters reads the save file only on a later
            // GetPersister call.
            persisters.m_savePath = savePath;
            System = systems.AddComponent<BFMSystem>();
            System.m_iapOn = true;
            System.m_removeAdsProduct = new StoreProductData { m_id = "remove_ads" };
            System.m_rewardFb = new RewardFBData { m_shouldLoad = true };
            System.m_rewardUnity = new UnityAdData { m_shouldLoad = true, GameId = "1000000", m_showOrder = 1 };
            System.m_interstitialAdmob = new InterstitialAdmobData { m_shouldLoad = true };
            System.m_interstitialFacebook = new InterstitialFBData { m_shouldLoad = true };
            System.m_interstitialAppLovin = new InterstitialAppLovinData { m_shouldLoad = true };
            System.m_bannerAdmob = new BannerAdmobData { AppId = " ca-app-pub-0000000000000000~0000000000", UnitId = "ca-app-pub-0000000000000000/0000000000 " };
            // StartEngine starts the systems in the order of this list, so BFMSystem's StartSystem
            // runs after the store, ad, save and audio systems have started.
            m_engine = new CavEngine(Store, systems.AddComponent<AdSystem>(), persisters, systems.AddComponent<AudioSystem>(), System);

            Menu = new GameObject("menu").AddComponent<BFMMenu>();
            // Shown reports m_soundOffBtn and only the first of the store buttons.
            Menu.m_soundOffBtn = new GameObject("sound off");
            Menu.m_storeBtns = new[] { new GameObject("remove ads"), new GameObject("restore purchase") };
            Menu.m_defaultPlayScene = "Play";
            m_menuScene = new SceneStarter(m_engine, Menu);

            var root = new GameObject("play").transform;
            Scoop = Place<BFMScoop>(root, 0);
            Scoop.m_myArea = (RectTransform)Scoop.transform;
            // Each placed rect is 100 by 100 and centred on its anchored position. In the root's
            // space the scoop area covers x from -350 to -250, the pour area covers 250 to 350,
            // and the scoop starts at -50 to 50, touching neither area.
            Scoop.m_scoopArea = (RectTransform)Place<Image>(root, -300).transform;
            Scoop.m_pourArea = (RectTransform)Place<Image>(root, 300).transform;
            Scoop.m_scoopEv = new BaseSenderEv("scoop", "ev_scoop");
            Scoop.m_pourEv = new BaseSenderEv("scoop", "ev_pour");
            Scoop.m_endDragEv = new BaseSenderEv("scoop", "ev_end_drag");
            Scoop.m_doneEv = new BaseSenderEv("scoop", "ev_scoop_done");
            // With this value, the tests see three scoop-and-pour rounds before ev_scoop_done.
            Scoop.m_maxCount = 3;
            Popsicle = Place<BFMPopsicle>(root, 0);
            Popsicle.m_pixelSprite = new Sprite();
            AdCounter = Place<BFMAdCounter>(root, 0);
            // BaseReceiverEv.Matches compares both ids exactly, so an ev_scoop_done from any
            // sender other than "scoop" is not counted.
            AdCounter.m_incrementEvs = new[]
            {
                new BaseReceiverEv { m_senderId = "scoop", m_eventId = "ev_scoop_done" },
                new BaseReceiverEv { m_senderId = "selectedshape", m_eventId = "ev_fill_done" },
            };
            // Components are initialised, updated and sent broadcasts in this array's order.
            // Because EventPrinter comes first, each event is printed before Scoop, Popsicle and
            // AdCounter handle it.
            m_playController = new PtdGameController(new EventPrinter(), Scoop, Popsicle, AdCounter);
            m_playScene = new SceneStarter(m_engine, m_playController);
        }

        public void Start()
        {
            // The engine starts first, so every system has started before the scenes initialise
            // their components, and the menu starts before the play scene.
            m_engine.StartEngine();
            m_menuScene.StartScene();
            m_playScene.StartScene();
        }

        public void Command(string line)
        {
            // Empty entries are dropped, so "wait  1" still has two words. A blank line gives no
            // words and an empty command, which ends up at "not a command".
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0] : "";
            if (command == "click" && words.Length == 2 && Array.IndexOf(s_menuButtons, words[1]) >= 0)
            {
                // Unity's buttons call the menu's methods by name.
                typeof(BFMMenu).GetMethod(words[1]).Invoke(Menu, null);
                // Printed after every click, so the tests can read the button states each click
                // leaves behind.
                Console.WriteLine("sound off button: " + Shown(Menu.m_soundOffBtn) + "; store buttons: " + Shown(Menu.m_storeBtns[0]));
            }
            else if (command == "event" && words.Length == 3)
            {
                // Lets typed input stand in for any sender. For example, "event icepanel
                // ev_panel_press" acts as if the panel were pressed. The scope is always Scene.
                m_playController.BroadcastEvent(new BaseSenderEv(words[1], words[2]), EventScope.Scene);
            }
            else if (command == "swipe" && words.Length == 3 && TryParse(words[1], out float dx) && TryParse(words[2], out float dy))
            {
                Scoop.OnSwiping(new SwipeEventData { delta = new Vector2(dx, dy) });
            }
            else if (command == "release" && words.Length == 1)
            {
                // The end of a drag carries no delta here.
                Scoop.OnEndSwipe(new SwipeEventData());
            }
            else if (command == "wait" && words.Length == 2 && TryParse(words[1], out float seconds))
            {
                // Advances the play scene in fixed 0.02-second frames: "wait 1" runs 50 frames and
                // "wait 7.1" runs 355. A zero or negative time runs no frames but still prints the
                // layers.
                for (int frame = 0; frame < Math.Round(seconds / m_frameTime); frame++)
                {
                    m_playScene.UpdateScene(m_frameTime);
                }
                PrintLayers();
            }
            else
            {
                // Also reached when a known command has the wrong number of words or a number that
                // does not parse.
                Console.WriteLine("not a command: " + line);
            }
        }

        /// <summary>
        /// Treats every child of the popsicle's transform as a layer carrying an Image; a child
        /// without an Image would throw here. The "top" printed is the anchored y plus the height.
        /// </summary>
        private void PrintLayers()
        {
            var mould = Popsicle.transform;
            for (int i = 0; i < mould.childCount; i++)
            {
                var image = mould.GetChild(i).GetComponent<Image>();
                // The invariant culture keeps a dot as the decimal mark in any locale, and {5:0.0}
                // prints one decimal place. Colour components print as bytes from 0 to 255.
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "layer {0}: colour {1},{2},{3},{4} top {5:0.0}",
                    i + 1, image.color.r, image.color.g, image.color.b, image.color.a, image.rectTransform.Y() + image.rectTransform.Height()));
            }
        }

        /// <summary>
        /// Creates a named child of parent at (x, 0) with a 100 by 100 size, then adds T. The cast
        /// to RectTransform works because every GameObject here already carries a RectTransform.
        /// </summary>
        private static T Place<T>(Transform parent, float x) where T : Component, new()
        {
            var placed = new GameObject(typeof(T).Name);
            placed.transform.SetParent(parent);
            var rect = (RectTransform)placed.transform;
            rect.anchoredPosition = new Vector2(x, 0);
            rect.sizeDelta = new Vector2(100, 100);
            return placed.AddComponent<T>();
        }

        /// <summary>
        /// Reads only the button's own active flag, not that of its parents.
        /// </summary>
        private static string Shown(GameObject button)
        {
            return button.activeSelf ? "shown" : "hidden";
        }

        private static bool TryParse(string text, out float value)
        {
            // Parsing in the invariant culture reads "7.1" the same way in every locale.
            // NumberStyles.Float accepts a sign, a decimal point and an exponent, but not
            // thousands separators.
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        // Prints every event the play scene broadcasts.
        private class EventPrinter : PtdComponent
        {
            public override bool OnReceiveEvent(BaseSenderEv ev, EventScope scope)
            {
                Console.WriteLine("event " + ev.m_senderId + " " + ev.m_eventId);
                // PtdGameController.BroadcastEvent ignores the return value, so returning false
                // has no effect there.
                return false;
            }
        }
    }
}
