/*
 * Checks the localization table and the ad manager by starting a fresh player with Play.Start,
 * calling the services directly and reading back what the program printed through Said. Most tests
 * call Said once before acting to drop the start-up output, so each later count covers only the
 * calls that follow. Store purchases are faked by building Product objects through reflection and
 * passing them to ProcessPurchase. Restart then reloads the same save folder to show what was
 * kept.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    /// <summary>Localization, the ad manager's pacing, callbacks and purchases, and the promotion.</summary>
    public class ServiceTests
    {
        [Fact]
        public void CsvFieldsMayBeQuoted()
        {
            // A quoted field keeps its comma, so the line splits into three fields rather than
            // four, and the quotes are dropped.
            Assert.Equal(new[] { "KEY", "a, b", "c" }, LocalizationManager.SplitCsvLine("KEY,\"a, b\",c"));
        }

        [Theory]
        [InlineData("ru-RU", "ЛУЧШИЙ")]
        [InlineData("zh-CN", "最佳")]
        [InlineData("fr-FR", "MEILLEUR")]
        [InlineData("de-DE", "BEST")]
        public void TextsFollowTheSystemLanguage(string culture, string best)
        {
            // The UI culture is process-wide, so it is saved here and restored in finally;
            // otherwise later tests would run under the last culture tried.
            var before = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo(culture);
            try
            {
                // Start comes after the culture change so the player starts under the chosen
                // culture.
                Start();
                Assert.Equal(best, Text("Best"));
                // A missing key yields the fixed text NOT FOUND rather than throwing.
                Assert.Equal("NOT FOUND", LocalizationManager.GetInstance().GetString("NO_SUCH_KEY"));
            }
            finally { CultureInfo.CurrentUICulture = before; }
        }

        /// <summary>
        /// Escaping makes the brackets in markers such as [ads] match literally instead of acting
        /// as a character class.
        /// </summary>
        static int Count(string said, string what) => Regex.Matches(said, Regex.Escape(what)).Count;

        [Fact]
        public void InterstitialsComeOnTheThirdCallThenEverySecondAndNeverAfterNoAds()
        {
            Start();
            var ads = AdsManager.GetInstance();
            Said();
            for (int i = 0; i < 3; i++) ads.ShowInterstitial();
            // Three calls show one interstitial and the next four show two, which fits one on the
            // third call and then one on every second call.
            Assert.Equal(1, Count(Said(), "[ads] interstitial shown"));
            for (int i = 0; i < 4; i++) ads.ShowInterstitial();
            Assert.Equal(2, Count(Said(), "[ads] interstitial shown"));
            // Two more calls right after a video show nothing.
            ads.ShowVideo();
            for (int i = 0; i < 2; i++) ads.ShowInterstitial();
            Assert.Equal(0, Count(Said(), "[ads] interstitial shown"));
            Assert.Equal(new[] { false, true, false, true }, Enumerable.Range(0, 4).Select(_ => ads.NeedToShowVideo()));
            // Once no-ads is bought, neither interstitials nor the banner print anything, so the
            // whole output is empty.
            SaveManager.GetInstance().NoAdsBought();
            for (int i = 0; i < 6; i++) ads.ShowInterstitial();
            ads.ShowBanner();
            Assert.Equal("", Said());
        }

        [Fact]
        public void AdCallbacksRewardTheVideoAndMuteWhileItPlays()
        {
            Start();
            var ads = AdsManager.GetInstance();
            // The cross-promo start mutes audio after a short wait. An incomplete incentivized
            // result pays nothing and hides WatchVideo, and volume is back to 1 about a second
            // later.
            ads.CrossPromoStarted("true");
            Run("wait 0.05");
            Assert.Equal(0, AudioListener.volume);
            ads.CrossPromoClosed("true");
            ads.VideoCallback("incentivized_result_incomplete", "");
            Run("wait 1.1");
            Assert.Equal(1, AudioListener.volume);
            Assert.Equal(0, Coins);
            Assert.Null(Active("WatchVideo"));
            // Only the complete result rewards: +20 shows at once, while the coins arrive after
            // the delay.
            ads.VideoCallback("incentivized_result_complete", "");
            Assert.Equal("+20", Text("RewardText"));
            Run("wait 1.1");
            Assert.Equal(20, Coins);
            Assert.False(ads.IsVideoPlaying());
        }

        /// <summary>
        /// Builds a Product with only its id set by writing the definition and id properties
        /// through reflection; everything else stays at its defaults.
        /// </summary>
        static Product Product(string id)
        {
            var definition = new ProductDefinition();
            typeof(ProductDefinition).GetProperty("id").SetValue(definition, id);
            var product = new Product();
            typeof(Product).GetProperty("definition").SetValue(product, definition);
            return product;
        }

        [Fact]
        public void NoAdsIsAskedOfTheStoreAndOnlyItsPaidPurchaseCounts()
        {
            Start();
            var ads = AdsManager.GetInstance();
            Said();
            // Three requests print only two store purchase lines, and the store reports a declined
            // payment, so no-ads stays off.
            ads.BuyNoAds();
            ads.BuyNoAds();
            Run("wait 0.05");
            ads.BuyNoAds();
            var said = Said();
            Assert.Equal(2, Count(said, "[store] purchase of com."));
            Assert.Contains("PurchaseFailureReason: PaymentDeclined", said);
            Assert.False(SaveManager.GetInstance().NoAds());
            // A purchase with another id completes but grants nothing. Only productIDNoAds turns
            // no-ads on and hides the banner. Restart shows the flag was saved and the NoAds
            // button is gone.
            Assert.Equal(PurchaseProcessingResult.Complete, ads.ProcessPurchase(new PurchaseEventArgs(Product("other"))));
            Assert.False(SaveManager.GetInstance().NoAds());
            ads.ProcessPurchase(new PurchaseEventArgs(Product(AdsManager.productIDNoAds)));
            Assert.Contains("[ads] banner hidden", Said());
            Restart();
            Assert.True(SaveManager.GetInstance().NoAds());
            Assert.False(Active("NoAds") != null);
        }

        [Fact]
        public void ThePromotionShowsOnce()
        {
            Start();
            // showCount is static and survives Start, so it is zeroed by reflection before
            // checking that two requests print showPromotion only once.
            SetStatic(typeof(TelbetorPromo), "showCount", 0);
            TelbetorPromo.RequestTelbetorPromo();
            TelbetorPromo.RequestTelbetorPromo();
            Assert.Equal(1, Count(Said(), "showPromotion"));
        }
    }
}
