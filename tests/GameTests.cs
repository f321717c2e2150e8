/*
 * Drives the example Game end to end through its Command method and checks the console text it
 * prints. Each test instance sends Console.Out to its own StringWriter and uses a fresh temporary
 * save file, which Dispose deletes. Two games built on the same path within one test share saved
 * state, which is how persistence is checked. Start builds a game, lets a test set values before
 * the engine starts, and then starts it. Play runs commands and returns the printed lines, so the
 * first Play after Start also returns the start-up output.
 */
using System;
using System.IO;
using System.Linq;
using Dravatia.FoodMaker.Example;
using Xunit;

namespace Dravatia.FoodMaker.Tests
{
    // Every test plays the game that the start builds, through typed commands, and reads what a player would see.
    public class GameTests : IDisposable
    {
        /// <summary>
        /// The line the AdMob interstitial prints when shown; the tests take it as the sign that an
        /// interstitial appeared.
        /// </summary>
        private const string m_ad = "ad: AdMob interstitial shows";
        private readonly StringWriter m_output = new StringWriter();
        /// <summary>
        /// A unique path for each test instance, so tests never share saves. The file exists only
        /// once something writes it.
        /// </summary>
        private readonly string m_savePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

        public GameTests()
        {
            Console.SetOut(m_output);
        }

        public void Dispose()
        {
            // File.Delete does not throw when the file was never written.
            File.Delete(m_savePath);
        }

        /// <summary>
        /// The inspector callback runs between construction and Start, much as values are edited in
        /// Unity's inspector before play, for example to turn m_iapOn off.
        /// </summary>
        private Game Start(Action<Game> inspector = null)
        {
            var game = new Game(m_savePath);
            inspector?.Invoke(game);
            game.Start();
            return game;
        }

        // The lines printed since the last call, after the commands are played.
        private string[] Play(Game game, params string[] commands)
        {
            foreach (var command in commands)
            {
                game.Command(command);
            }
            var lines = m_output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            // Clearing the buffer makes the next Play return only lines printed after this one.
            m_output.GetStringBuilder().Clear();
            return lines;
        }

        [Fact]
        public void StartPlaysTheTrackInitsTheStoreAndShowsTheBannerOnce()
        {
            var game = Start();
            // A second Start checks that the track and the store are started only once across both
            // starts, while the banner is rebuilt.
            game.Start();
            var lines = Play(game);
            Assert.Single(lines, "sound: background plays, loops -1");
            Assert.Single(lines, "init store");
            Assert.Contains("unity ads: initialised with game id 1000000", lines);
            Assert.Contains("banner ca-app-pub-0000000000000000/0000000000: shown at the bottom", lines);
            // The restart destroys the first banner before it loads the second.
            Assert.Single(lines, "banner ca-app-pub-0000000000000000/0000000000: destroyed");
            game.System.ShowBanner(false);
            // A Play with no commands returns just what ShowBanner printed.
            Assert.Equal(new[] { "banner ca-app-pub-0000000000000000/0000000000: hidden" }, Play(game));
        }

        [Fact]
        public void EmptyBannerUnitIdFailsTheLoadWhileTheGameGoesOn()
        {
            // Restarted with an empty unit id, the banner that loaded first is gone and the new one fails.
            var game = Start();
            // The expected failure shows the id reached the banner as null or empty, so an id of
            // spaces alone counts as no id.
            game.System.m_bannerAdmob.UnitId = " ";
            game.Start();
            Assert.Contains("banner failed to load: no unit id", Play(game));
            game.System.ShowBanner(true);
            // After the failed load, ShowBanner prints nothing and the menu still loads the Play
            // scene.
            Assert.Equal(new[] { "scene: Play loaded", "sound off button: hidden; store buttons: shown" }, Play(game, "click ToGame"));
        }

        [Fact]
        public void ScoopScoopsThenPoursEachRoundUntilDone()
        {
            var game = Start();
            Play(game);
            // The first drag has four swipes and a release, the second six swipes and a release.
            // The expected events show three rounds ending in ev_scoop_done, and each drag closes
            // with ev_end_drag.
            var lines = Play(game, "swipe 300 0", "swipe 0 300", "swipe -600 -300", "swipe 600 0", "release",
                "swipe -600 0", "swipe 600 0", "swipe -600 0", "swipe 600 0", "swipe -600 0", "swipe 600 0", "release");
            Assert.Equal(new[]
            {
                "event scoop ev_scoop1", "event scoop ev_pour1", "event scoop ev_end_drag",
                "event scoop ev_scoop2", "event scoop ev_pour2", "event scoop ev_scoop3", "event scoop ev_pour3",
                "event scoop ev_scoop_done", "event scoop ev_end_drag",
            }, lines);
        }

        [Fact]
        public void PanelFillsTheSelectedColourLayerByLayer()
        {
            var game = Start();
            Play(game);
            Assert.Equal("layer 1: colour 29,40,159,220 top -212.0",
                Play(game, "event flavor3 flavor3", "event icepanel ev_panel_press", "wait 1").Last());
            // Released, it stops; pressed again with the same colour, the same layer grows.
            Play(game, "event icepanel ev_panel_release", "wait 1");
            // Each 50-frame second of pressing raises the top by 70, from -212.0 to -142.0, which
            // is 1.4 per frame.
            Assert.Equal("layer 1: colour 29,40,159,220 top -142.0", Play(game, "event icepanel ev_panel_press", "wait 1").Last());
            var lines = Play(game, "event icepanel ev_panel_release", "event flavor5 flavor5", "event icepanel ev_panel_press", "wait 1");
            // A new colour starts a second layer while the first keeps its top. The second layer's
            // top of -72.0 is the first layer's -142.0 plus one second of growth.
            Assert.Equal(new[] { "layer 1: colour 29,40,159,220 top -142.0", "layer 2: colour 250,114,151,220 top -72.0" }, lines.TakeLast(2));
        }

        [Fact]
        public void FillLocksAt210AndIsDoneAt250()
        {
            var game = Start();
            Play(game);
            // "wait 7.1" runs 355 frames of pressing, and the lock event is printed just before
            // the layer line.
            var lines = Play(game, "event flavorx flavorx", "event icepanel ev_panel_press", "wait 7.1");
            Assert.Equal("event selectedshape ev_fill_lock", lines[^2]);
            Assert.Equal("layer 1: colour 255,255,255,220 top 215.0", lines[^1]);
            // Locked, a release no longer stops the fill; it stops at 250.
            lines = Play(game, "event icepanel ev_panel_release", "wait 1");
            Assert.Single(lines, "event selectedshape ev_fill_done");
            Assert.Equal("layer 1: colour 255,255,255,220 top 251.4", lines[^1]);
            // A further second leaves the top at 251.4, so the fill has stopped for good.
            Assert.Equal(new[] { "layer 1: colour 255,255,255,220 top 251.4" }, Play(game, "wait 1"));
        }

        [Fact]
        public void AdCounterCountsMatchingEventsWhileActive()
        {
            var game = Start();
            // Only the first two events match the counter's receivers: ev_pour1 has the wrong
            // event id and "other" the wrong sender. The matching event in the next Play is
            // therefore the third one counted, and it brings the ad.
            Assert.DoesNotContain(m_ad, Play(game, "event scoop ev_scoop_done", "event selectedshape ev_fill_done",
                "event scoop ev_pour1", "event other ev_scoop_done"));
            Assert.Contains(m_ad, Play(game, "event scoop ev_scoop_done"));
            // Once inactive, the counter adds nothing, so three more matching events show no ad.
            game.AdCounter.IsActive = false;
            Assert.DoesNotContain(m_ad, Play(game, "event scoop ev_scoop_done", "event scoop ev_scoop_done", "event scoop ev_scoop_done"));
        }

        [Fact]
        public void EveryThirdSceneChangeShowsAnInterstitial()
        {
            var game = Start();
            // Each ToGame click loads the Play scene. The first two loads show no ad and the third
            // shows one.
            Assert.DoesNotContain(m_ad, Play(game, "click ToGame", "click ToGame"));
            Assert.Contains(m_ad, Play(game, "click ToGame"));
        }

        [Fact]
        public void WithIapOffNoStoreAdsOrStoreButtons()
        {
            // Set through the inspector callback, so the store and ads see IAP off from their very
            // first start.
            var game = Start(g => g.System.m_iapOn = false);
            var lines = Play(game, "event scoop ev_scoop_done", "click ToGame", "click ToGame", "click ToGame");
            Assert.DoesNotContain("init store", lines);
            // Neither a banner nor an interstitial appears, even after a counted event and three
            // scene changes.
            Assert.DoesNotContain(lines, line => line.StartsWith("banner") || line.StartsWith("ad:"));
            Assert.Equal("sound off button: hidden; store buttons: hidden", lines[^1]);
        }

        [Fact]
        public void MenuButtonsDoTheirJobsAndTheUnpaidStoreUnlocksNothing()
        {
            var game = Start();
            Play(game);
            // Turning sound off sets the volume to 0 and shows the sound-off button, and the
            // second toggle hides it again.
            Assert.Equal(new[] { "sound: volume 0", "sound off button: shown; store buttons: shown" }, Play(game, "click ToggleSound"));
            Assert.Equal("sound off button: hidden; store buttons: shown", Play(game, "click ToggleSound")[^1]);
            // The stub Application.OpenURL prints the link that OnMoreGames1 opens.
            Assert.Equal("open link: " + game.System.MoreAndroid1, Play(game, "click OnMoreGames1")[0]);
            Assert.Equal(new[]
            {
                "store: purchase of remove_ads answered unpaid", "sound off button: hidden; store buttons: shown",
                "store: restore answered unpaid", "sound off button: hidden; store buttons: shown",
            }, Play(game, "click RemoveAds", "click RestorePurchase"));
            // Unpaid answers leave ads on.
            Assert.True(game.System.ShouldShowAds());
        }

        [Fact]
        public void PaidPurchaseUnlocksHidesTheBannerAndIsSaved()
        {
            var game = Start();
            // A paid answer makes the stub store send PostPurchaseSuccessEv through its messenger.
            game.Store.AnswersPaid = true;
            Assert.Contains("banner ca-app-pub-0000000000000000/0000000000: hidden", Play(game, "click RemoveAds"));
            Assert.DoesNotContain(m_ad, Play(game, "click ToGame", "click ToGame", "click ToGame"));

            // A new game on the same save path has its own GamePersisters, which reads the file,
            // so this checks the saved purchase and not memory. The OnMoreGames1 click is used for
            // the button line it prints.
            var lines = Play(Start(), "click OnMoreGames1");
            Assert.DoesNotContain(lines, line => line.StartsWith("banner"));
            Assert.Equal("sound off button: hidden; store buttons: hidden", lines[^1]);
        }

        [Fact]
        public void SoundTurnedOffStaysOffAtTheNextStart()
        {
            Play(Start(), "click ToggleSound");
            var lines = Play(Start(), "click OnMoreGames1");
            // The saved volume is applied at start, before anything else the new game prints.
            Assert.Equal("sound: volume 0", lines[0]);
            Assert.Equal("sound off button: shown; store buttons: shown", lines[^1]);
        }
    }
}
