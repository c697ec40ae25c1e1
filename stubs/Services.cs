// Stand-ins for the outside services that the scripts call: the Android bridge and the game's Android activity,
// Heyzap ads, Google Play Games and Social sign-in, and Unity IAP. Sign-in, score reports and purchases are never
// granted: a purchase is always answered unpaid, and nothing here can make it paid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>A Java object of the device; the activity and intents keep what is put in them and print what they do.</summary>
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Dispose() { }

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);
        public T Call<T>(string methodName, params object[] args) => Invoke(methodName, args) is T result ? result : default;

        object Invoke(string method, object[] args)
        {
            switch (className + "." + method)
            {
                case "activity.showVideo":
                    Console.WriteLine("[activity] showVideo " + string.Join(", ", args) + ": watched");
                    EngineHost.UnitySendMessage("Gameplay", "WatchVideoSuccess", "");
                    return null;
                case "activity.getPackageManager": return new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.content.pm.PackageManager.getLaunchIntentForPackage": return null;
                case "activity.moveTaskToBack": Console.WriteLine("[activity] moveTaskToBack"); return true;
                case "activity.startActivity":
                    var intent = (AndroidJavaObject)((AndroidJavaObject)args[0]).values["intent"];
                    var extras = intent.values;
                    Console.WriteLine($"[activity] share {extras.GetValueOrDefault("type")}: \"{extras.GetValueOrDefault(Intent.EXTRA_TEXT)}\" " +
                        (extras.GetValueOrDefault(Intent.EXTRA_STREAM) as AndroidJavaObject)?.values["uri"]);
                    return null;
                case "android.content.Intent.setAction": values["action"] = args[0]; return this;
                case "android.content.Intent.setType": values["type"] = args[0]; return this;
                case "android.content.Intent.putExtra": values[(string)args[0]] = args[1]; return this;
                default:
                    Console.WriteLine($"[{className}] {method} {string.Join(", ", args)}".TrimEnd());
                    return null;
            }
        }

        static class Intent
        {
            internal const string ACTION_SEND = "android.intent.action.SEND";
            internal const string EXTRA_STREAM = "android.intent.extra.STREAM";
            internal const string EXTRA_TEXT = "android.intent.extra.TEXT";
        }

        internal static object Static(string className, string member, object[] args)
        {
            switch (className + "." + member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject("activity");
                case "android.content.Intent.ACTION_SEND": return Intent.ACTION_SEND;
                case "android.content.Intent.EXTRA_STREAM": return Intent.EXTRA_STREAM;
                case "android.content.Intent.EXTRA_TEXT": return Intent.EXTRA_TEXT;
                case "android.content.Intent.createChooser":
                    var chooser = new AndroidJavaObject("chooser");
                    chooser.values["intent"] = args[0];
                    return chooser;
                case "android.net.Uri.parse":
                    var uri = new AndroidJavaObject("android.net.Uri");
                    uri.values["uri"] = args[0];
                    return uri;
                default:
                    Console.WriteLine($"[{className.Split('.').Last()}] {member}");
                    return null;
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) => (T)Static(className, fieldName, null);
        public void CallStatic(string methodName, params object[] args) => Static(className, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => (T)Static(className, methodName, args);
    }

    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated => false;
            public void Authenticate(Action<bool> callback) => callback(false);
        }

        public static ILocalUser localUser { get; } = new LocalUser();
        public static void ShowLeaderboardUI() => Console.WriteLine("[social] leaderboard shown");
        public static void ReportScore(long score, string board, Action<bool> callback) => callback(false);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }
        public static PlayGamesPlatform Activate() => new PlayGamesPlatform();
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace Heyzap
{
    public static class HZIncentivizedAd
    {
        public static bool IsAvailable() => true;
    }

    public static class HZInterstitialAd
    {
        public static bool IsAvailable() => true;
        public static void Show() => Console.WriteLine("[ads] interstitial shown");
    }

    public class HZBannerShowOptions
    {
        public const string POSITION_BOTTOM = "bottom";
        public enum AdMobSize { Banner }
        public enum FacebookSize { BannerHeight50, BannerHeight90 }
        public string Position;
        public AdMobSize SelectedAdMobSize;
        public FacebookSize SelectedFacebookSize;
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions options) =>
            Console.WriteLine($"[ads] banner shown at {options.Position}, {options.SelectedAdMobSize}, {options.SelectedFacebookSize}");
        public static void Hide() => Console.WriteLine("[ads] banner hidden");
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id }, availableToPurchase = true });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>The store answers at once with the products added; each purchase is answered unpaid a frame later.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products);
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }
            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                Console.WriteLine($"[store] purchase of {product.definition.id} asked: not paid");
                Engine.later.Add(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }

            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
            public void RestoreTransactions(Action<bool> callback) => Engine.later.Add(() => callback(true));
        }
    }
}
