/*
 * Plays the game end to end, one test per job, and checks both what the player sees and the lines
 * printed through Said, such as "[sound] goodSound". The jobs are the splash and menu, scoring,
 * tutorials, game over and the gift, pause and revive, mute, the shop, and the settings buttons.
 * Each test calls Start, some with preference pairs such as coinsAmount, then drives the game with
 * Run scripts and clicks. Restart checks that a value survives into a new session.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    /// <summary>One test a job, as design.md lists them, through the player.</summary>
    public class JobTests
    {
        [Fact]
        public void StartShowsSplashThenTheMenuWithSavedCoins()
        {
            Start(true, ("coinsAmount", 120), ("setting", 3));
            Player.Program.Start(Data);
            Run("wait 0.5");
            Assert.Equal("splash_1080_1920", Find<EmptyStart>().GetComponentInChildren<Image>().sprite.name);
            Run("wait 2");
            Assert.NotNull(Active("GameManagers"));
            Assert.Equal("120", Text("Coins"));
            Assert.Equal("<size=140>点击开始</size>", Text("Title"));
            Assert.NotNull(Active("Planet3(Clone)"));
            foreach (var hidden in new[] { "Star", "GC", "NoAds", "Like", "Share", "Restore" }) Assert.Null(Active(hidden));
            Assert.NotNull(Active("Play"));
            Assert.True(Gameplay.Instance.IsPaused());
        }

        [Fact]
        public void PlayLandsScoresAndClearsLayers()
        {
            Start();
            Run("click Play", "wait 1.5");
            Assert.False(Gameplay.Instance.IsPaused());
            for (int i = 0; i < 60 && Score < 60; i++) DropAligned();
            var said = Said();
            Assert.Contains("[sound] goodSound", said);
            Assert.True(Score >= 60);
            // Coins come from integer division: a score from 60 to 79 gives 1 coin, and 80 gives
            // 2.
            Assert.Equal(Score / 40, Coins);
            // Scoring must raise the fall speed above 9, the normal speed InputTests sees for a
            // falling piece.
            Assert.True(Find<TetrisGenerator>().GetFallSpeed() > 9f);
            Assert.Equal(Score.ToString(), Text("ScoreInGame"));
        }

        [Fact]
        public void TutorialsPauseUntilDoneAndAreRemembered()
        {
            Start(tutorialsDone: false);
            Run("click Play", "wait 4");
            Assert.NotNull(Active("TutorialSwipeLeft"));
            Assert.True(Gameplay.Instance.IsPaused());
            Run("key LeftArrow", "wait 6");
            Assert.Null(Active("TutorialSwipeLeft"));
            Assert.NotNull(Active("TutorialSwipeRight"));
            Run("key RightArrow", "wait 6");
            Assert.NotNull(Active("TutorialTap"));
            Run("tap 540 900");
            Assert.Null(Active("TutorialTap"));
            Assert.False(Gameplay.Instance.IsPaused());
            Restart();
            Run("click Play", "wait 4");
            Assert.Null(Active("TutorialSwipeLeft"));
            Assert.False(Gameplay.Instance.IsPaused());
        }

        [Fact]
        public void GameOverKeepsTheBestScoreAndTheGiftAddsFifty()
        {
            Start();
            Run("click Play", "wait 1.5");
            for (int i = 0; i < 40 && !Gameplay.Instance.IsPaused(); i++) Run("key DownArrow", "wait 1");
            // Play pauses at game over, and by then the stack must be above level 9.
            Assert.True(Tower.currentStackLevel > 9);
            int score = Score;
            Assert.Equal(score.ToString(), Text("ScoreFinal"));
            Assert.Equal("NEW RECORD!", Text("ScoreBest"));
            var said = Said();
            Assert.Contains("[activity] showInters", said);
            Assert.Contains("Post finished: False", said);
            Assert.Equal("+50", Text("FreeGiftText"));
            int coins = Coins;
            Run("click FreeGift", "wait 1.5");
            Assert.Contains("[activity] showVideo 1: watched", Said());
            // Watching the gift video adds exactly the 50 coins the label showed.
            Assert.Equal(coins + 50, Coins);
            Restart();
            // After a restart, the score manager still holds the best score from the game above.
            Assert.Equal(score, ScoreManager.GetInstance().GetScore());
        }

        [Fact]
        public void PauseResumeRestartHomeAndRevive()
        {
            Start();
            Run("click Play", "wait 1.5", "click Pause");
            Assert.True(Gameplay.Instance.IsPaused());
            Assert.NotNull(Active("PausePanel"));
            Run("click Resume", "wait 0.5");
            Assert.False(Gameplay.Instance.IsPaused());
            var before = Gameplay.Instance;
            Run("click Pause", "click Restart", "wait 0.1");
            // Restart must build a new Gameplay object rather than keep the old one.
            Assert.NotSame(before, Gameplay.Instance);
            Assert.NotNull(Active("Menu"));
            Run("click Play", "wait 1.5");
            for (int i = 0; i < 40 && !Gameplay.Instance.IsPaused(); i++) Run("key DownArrow", "wait 1");
            int cells = Tower.Cells.Count;
            Run("click Revive");
            Assert.False(Gameplay.Instance.IsPaused());
            Assert.True(Tower.currentStackLevel <= 9);
            // Revive must bring the stack back to level 9 or below by removing cells, counted
            // before and after.
            Assert.True(Tower.GetComponentsInChildren<Cell>().Length < cells);
            Assert.Null(Active("GameOverPanel"));
            Run("wait 2");
            Assert.NotNull(Falling);
            Run("click Pause");
            Assert.True(Gameplay.Instance.IsPaused());
            Run("click Home", "wait 0.1");
            Assert.True(Gameplay.Instance.IsPaused());
        }

        [Fact]
        public void MuteIsKeptAndSilencesWhileAnAdVideoPlays()
        {
            Start();
            Run("click Mute", "wait 0.1");
            Assert.Equal("muted", Active("Mute").GetComponent<Image>().sprite.name);
            Assert.Equal(0, AudioListener.volume);
            Restart();
            // Mute survives a restart through the saved state.
            Assert.True(SaveManager.GetInstance().IsMuted());
            Run("click Mute", "wait 0.1");
            Assert.Equal(1, AudioListener.volume);
            AdsManager.GetInstance().InterstitialCallback("audio_starting", "");
            Run("wait 0.1");
            // An ad's audio_starting callback silences the sound again, even though the player
            // unmuted it.
            Assert.Equal(0, AudioListener.volume);
        }

        [Fact]
        public void ShopBuysARandomPlanetAndRestartsShowingIt()
        {
            Start(true, ("coinsAmount", 150));
            Run("click Shop", "wait 1");
            Assert.NotNull(Active("ShopPanel"));
            Run("click NextPlanet", "wait 1");
            Assert.NotNull(Active("Planet1(Clone)"));
            Assert.NotNull(Active("FBSkin"));
            Run("click BuySkin", "wait 0.1");
            Assert.False(Active("BuySkin").GetComponent<Button>().interactable);
            Run("wait 1.1");
            // Buying costs 100 coins here: 150 drops to 50 about a second after the button is
            // disabled.
            Assert.Equal(50, Coins);
            Assert.True(SaveManager.GetInstance().IsSettingUnlocked(17));
            Run("wait 1.2");
            Assert.NotNull(Active("Planet17(Clone)"));
            // The bought planet, 17 in this run, becomes the saved setting. It is shown after
            // another 1.2 seconds and again after a restart.
            Assert.Equal(17, SaveManager.GetInstance().GetSetting());
            Restart();
            Assert.NotNull(Active("Planet17(Clone)"));
        }

        [Fact]
        public void SettingsRateLeaderboardShareStoreAndScreenshots()
        {
            Start(tutorialsDone: false);
            Run("click Settings", "wait 0.5");
            Assert.NotNull(Active("SettingsPanel"));
            Press("Star");
            Press("GC");
            Press("Share");
            Press("NoAds");
            Run("wait 0.1");
            Press("Restore");
            Run("key C", "wait 0.1");
            var said = Said();
            Assert.Contains("[application] open https://play.google.com/store/apps/details?id=", said);
            Assert.Contains("[social] leaderboard shown", said);
            Assert.Contains("share image/png: \"I scored 0 in ", said);
            // The first four bytes must be the PNG signature, 0x89 followed by the letters P, N
            // and G. The stub's EncodeToPNG writes this even for a blank picture.
            Assert.True(File.ReadAllBytes(Path.Combine(Data, "tower_screenshot.png")).Take(4).SequenceEqual(new byte[] { 0x89, 0x50, 0x4E, 0x47 }));
            Assert.Contains("[store] purchase of com.", said);
            Assert.Contains("On purchase failed", said);
            Assert.Contains("Restore purchases failed. Not supported on this platform", said);
            // With both the purchase and the restore failed, no-ads must stay off.
            Assert.False(SaveManager.GetInstance().NoAds());
            // Both screenshots with device names must also exist in Data.
            Assert.True(File.Exists(Path.Combine(Data, "iPhonePlus_1.png")) && File.Exists(Path.Combine(Data, "iPadPro_1.png")));
            Run("key Escape");
            Assert.True(EngineHost.QuitRequested);
        }
    }
}
