/*
 * Checks coin earning, the shop's planet carousel, prices and SaveManager's unlock records. Each
 * test starts the player with chosen saved values, then clicks through the shop with player
 * commands or calls Gameplay and SaveManager directly. Planet reads the private settingNumber
 * field to see which planet the carousel shows. Restart is used where a change must be proved
 * written to the save rather than only held in memory.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    /// <summary>Coins, prices, the shop's swipe queue and planet states, and what SaveManager keeps.</summary>
    public class ShopTests
    {
        static SaveManager Save => SaveManager.GetInstance();
        static int Planet => (int)Get(Gameplay.Instance, "settingNumber");

        [Fact]
        public void ACoinForEachFortyPoints()
        {
            Start();
            // 39 points earn nothing and the 40th earns a coin, so points carry over between
            // calls; 80 more make three coins in all.
            Gameplay.Instance.ScoreEarned(39);
            Assert.Equal(0, Coins);
            Gameplay.Instance.ScoreEarned(1);
            Assert.Equal(1, Coins);
            Gameplay.Instance.ScoreEarned(80);
            Assert.Equal(3, Coins);
        }

        [Fact]
        public void SwipesQueueAtMostTwoAndStayWithinThePlanets()
        {
            Start();
            Run("click Shop", "wait 1");
            // Swiping back from the first planet stays at 0. Four forward swipes end on planet 3,
            // not 4: one move runs and at most two more queue behind it.
            Gameplay.Instance.SwipeSetting(false);
            Assert.Equal(0, Planet);
            for (int i = 0; i < 4; i++) Gameplay.Instance.SwipeSetting(true);
            Run("wait 3");
            Assert.Equal(3, Planet);
            Assert.NotNull(Active("Planet3(Clone)"));
            // Exactly one planet model stays under the tower as the carousel moves. Planet 3 is
            // locked, so Select is hidden.
            Assert.Single(Object.FindObjectsOfType<MainBlock>().SelectMany(t => t.GetComponentsInChildren<Transform>()), t => t.name.StartsWith("Planet"));
            Assert.NotNull(Active("LockedSign"));
            Assert.Null(Active("Select"));
        }

        [Fact]
        public void PricesAreRefusedWhenCoinsAreShort()
        {
            // With 99 coins the texts show coins over price: 300 for premium and 100 for a random
            // planet. Both buttons are disabled, and calling the unlock methods directly still
            // spends nothing and unlocks neither 17 nor 21.
            Start(true, ("coinsAmount", 99), ("setting", 20));
            Run("click Shop", "wait 1", "click NextPlanet", "wait 1");
            Assert.Equal("99/300", Text("PremiumText"));
            Assert.Equal("99/100", Text("BuySkinText"));
            Assert.False(Active("Premium").GetComponent<Button>().interactable);
            Assert.False(Active("BuySkin").GetComponent<Button>().interactable);
            Gameplay.Instance.UnlockRandomSetting();
            Gameplay.Instance.UnlockPremiumSetting();
            Assert.Equal(99, Coins);
            Assert.False(Save.IsSettingUnlocked(17) || Save.IsSettingUnlocked(21));
        }

        [Fact]
        public void PremiumAndFacebookPlanetsUnlock()
        {
            // Exactly 300 coins buy premium planet 21 and leave 0. The second Start uses a new
            // save folder, so planet 1 starts locked. The Facebook skin unlocks only between 0.5
            // and 1.1 seconds after the click, and Select then saves it and closes the shop.
            Start(true, ("coinsAmount", 300), ("setting", 20));
            Run("click Shop", "wait 1", "click NextPlanet", "wait 1", "click Premium", "wait 0.6");
            Assert.Equal(0, Coins);
            Assert.True(Save.IsSettingUnlocked(21));
            Assert.NotNull(Active("Menu"));
            Start(true, ("setting", 1));
            Run("click Shop", "wait 1", "click FBSkin", "wait 0.5");
            Assert.False(Save.IsSettingUnlocked(1));
            Run("wait 0.6");
            Assert.True(Save.IsSettingUnlocked(1));
            Run("wait 0.1", "click Select", "wait 0.6");
            Assert.Equal(1, Save.GetSetting());
            Assert.Null(Active("ShopPanel"));
        }

        [Fact]
        public void RandomUnlocksPrefer17SkipSpecialPlanetsAndAreKept()
        {
            Start();
            // 19 random unlocks cover planets 2 to 20 once each, starting with 17. Planets 1, 21
            // and 22 are never drawn, and once all are unlocked BuySkin disappears.
            var unlocked = Enumerable.Range(0, 19).Select(_ => Save.UnlockRandomSetting()).ToList();
            Assert.Equal(17, unlocked[0]);
            Assert.Equal(Enumerable.Range(2, 19).ToList(), unlocked.OrderBy(n => n).ToList());
            Assert.True(Save.AreAllSettingsUnlocked());
            Run("wait 0.1");
            Assert.Null(Active("BuySkin"));
            Restart();
            Assert.All(unlocked, n => Assert.True(Save.IsSettingUnlocked(n)));
            Assert.False(Save.IsSettingUnlocked(1) || Save.IsSettingUnlocked(21) || Save.IsSettingUnlocked(22));
            Assert.DoesNotContain("Exception", Said());
            // Escape on the main screen asks the host to quit.
            Run("key Escape");
            Assert.True(EngineHost.QuitRequested);
        }

        [Fact]
        public void TheBestScoreOnlyRises()
        {
            Start();
            var scores = ScoreManager.GetInstance();
            // A lower score leaves the best at 10; only a higher one replaces it.
            scores.ScoreGot(10);
            scores.ScoreGot(5);
            Assert.Equal(10, scores.GetScore());
            scores.ScoreGot(12);
            Assert.Equal(12, scores.GetScore());
        }
    }
}
