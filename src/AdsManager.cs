// Create IStoreListener
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Heyzap;

/// <summary>
/// Singleton obtained through BaseGameManager.GetInstance that drives Heyzap ads and is also the
/// Unity IAP store listener for the one non-consumable no-ads product.
/// </summary>
public class AdsManager : BaseGameManager<AdsManager>, IStoreListener
{

    /// <summary>
    /// Set by cross-promo video callbacks, interstitial audio events and ShowVideo, and cleared
    /// when the matching close, finish or reward result arrives; callers read it through
    /// IsVideoPlaying.
    /// </summary>
    bool isVideoPlaying = false;
    /// <summary>
    /// Stops BuyNoAds and RestorePurchases from overlapping; cleared by ProcessPurchase,
    /// OnPurchaseFailed or the restore callback.
    /// </summary>
    bool isPurchaseInProgress = false;
    /// <summary>
    /// Starting at -1 means the first interstitial shows on the third ShowInterstitial call (-1 to
    /// 0, to 1, to 2); after a show it resets to 0, so later shows need two calls.
    /// </summary>
    int interstitialCounter = -1;
    /// <summary>
    /// Counts NeedToShowVideo calls since the last time it returned true.
    /// </summary>
    int videoCounter = 0;

    /// <summary>
    /// Static, so they outlive this instance; both being non-null is the test for an initialized
    /// store.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    public static string productIDNoAds = "com.telbetor.kubik.no_ads";


    // Use this for initialization
    void Awake()
    {
        InitializePurchasing();
    }

    public void TestAds()
    {
    }


    public void CrossPromoStarted(string isVideo)
    {
        // Callback arguments arrive as strings, and only the exact text "true" changes the flag.
        if (isVideo == "true")
        {
            isVideoPlaying = true;
        }
    }

    public void CrossPromoClosed(string isVideo)
    {
        if (isVideo == "true")
        {
            isVideoPlaying = false;
        }
    }

    public void CrossPromoFailed(string empty)
    {
    }

    public bool IsVideoPlaying()
    {
        return isVideoPlaying;
    }

    public void VideoCallback(string adState, string adTag)
    {
        // Only these two result strings are acted on; any other ad state leaves the flag and
        // gameplay untouched.
        if (adState.Equals("incentivized_result_complete"))
        {
            Gameplay.Instance.VideoShown(true);
            isVideoPlaying = false;
        }

        if (adState.Equals("incentivized_result_incomplete"))
        {
            Gameplay.Instance.VideoShown(false);
            isVideoPlaying = false;
        }
    }

    public void InterstitialCallback(string adState, string adTag)
    {
        if (adState.Equals("audio_starting"))
        {
            isVideoPlaying = true;
        }

        if (adState.Equals("audio_finished"))
        {
            isVideoPlaying = false;
        }
    }

    /// <summary>
    /// Example: from 0, the first call makes it 1 and returns false; the second makes it 2 and
    /// returns true if a video is ready, resetting to 0; if none is ready the count keeps rising
    /// until one is.
    /// </summary>
    public bool NeedToShowVideo()
    {
        videoCounter++;
        if (videoCounter > 1)
        {
            if (Application.isEditor || HZIncentivizedAd.IsAvailable())
            {
                videoCounter = 0;
                return true;
            }
        }
        return false;
    }


    public void ShowVideo()
    {
        // In the editor a completed reward is simulated at once, so the reward flow can be tested
        // without an ad network.
        if (Application.isEditor)
        {
            VideoCallback("incentivized_result_complete", string.Empty);
            return;
        }
        // Resetting to -1 pushes the next interstitial three ShowInterstitial calls away from the
        // video.
        interstitialCounter = -1;
        isVideoPlaying = true;
    }


    public void ShowInterstitial()
    {
        if (!SaveManager.GetInstance().NoAds())
        {
            interstitialCounter++;
            // In the editor the counter still advances but nothing is shown; when no ad is
            // available it also keeps rising, so the next available ad shows immediately.
            if (!Application.isEditor && interstitialCounter > 1)
            {
                if (HZInterstitialAd.IsAvailable())
                {
                    HZInterstitialAd.Show();
                    interstitialCounter = 0;
                }
            }
        }
    }


    public void ShowBanner()
    {
        if (!SaveManager.GetInstance().NoAds())
        {
            // Bottom banner; the Facebook height is 90 on Android tablets and 50 elsewhere.
            HZBannerAd.ShowWithOptions(new HZBannerShowOptions
            {
                Position = HZBannerShowOptions.POSITION_BOTTOM,
                SelectedAdMobSize = HZBannerShowOptions.AdMobSize.Banner,
                SelectedFacebookSize = IsAndroidTablet() ? HZBannerShowOptions.FacebookSize.BannerHeight90 : HZBannerShowOptions.FacebookSize.BannerHeight50,
            });
        }
    }

    public void HideBanner()
    {
        if (!SaveManager.GetInstance().NoAds())
        {
            HZBannerAd.Hide();
        }
    }


    #region In-App purchases

    public void InitializePurchasing()
    {
        // Skips a second initialization once both static store references are set.
        if (IsPurchasingInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(productIDNoAds, ProductType.NonConsumable);
        // Initialization is asynchronous and ends in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsPurchasingInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Returns true only when a purchase was started; its outcome comes later through
    /// ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    private bool BuyProductID(string productId)
    {
        if (!IsPurchasingInitialized())
        {
            Debug.Log("Purchase failed. Not initialized.");
            return false;
        }

        Product product = m_StoreController.products.WithID(productId);

        if (product != null && product.availableToPurchase)
        {
            Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
            m_StoreController.InitiatePurchase(product);

            return true;
        }

        // Otherwise ...
        Debug.Log("Purchase failed. Not purchasing product, either is not found or is not available for purchase.");

        return false;
    }

    public bool RestorePurchases()
    {
        // Refuses when the store is not ready or a purchase or restore is already running.
        if (IsPurchasingInitialized() == false || isPurchaseInProgress)
        {
            Debug.Log("Restore purchases failed. Not initialized.");
            return false;
        }

        // ... otherwise this is only relevant on Apple platforms.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // The indicator and the in-progress flag are both undone inside the
            // RestoreTransactions callback.
            Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
            Handheld.StartActivityIndicator();

            isPurchaseInProgress = true;

            // Restored products are delivered one by one through ProcessPurchase before or around
            // this callback.
            apple.RestoreTransactions((result) =>
            {
       // The first phase of restoration. If no more responses are received on ProcessPurchase then 
       // no purchases are available to be restored.
       Debug.Log("Restore purchases continuing: " + result +
                  ". If no further messages, no purchases available to restore.");
                Handheld.StopActivityIndicator();
                isPurchaseInProgress = false;
            });

            return true;
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("Restore purchases failed. Not supported on this platform. Current = " + Application.platform);
        }

        return false;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("Purchasing initialized!");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Purchasing initialization failure reason: " + error);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Runs for new and restored purchases alike, so it always clears the indicator and the
        // guard flag.
        Handheld.StopActivityIndicator();
        isPurchaseInProgress = false;

        if (String.Equals(args.purchasedProduct.definition.id, productIDNoAds, StringComparison.Ordinal))
        {
            // HideBanner does nothing whenever NoAds returns true, so it is called before
            // NoAdsBought records the purchase.
            HideBanner();
            SaveManager.GetInstance().NoAdsBought();
            Debug.Log("Process purchase successfull. Product: " + args.purchasedProduct.definition.id);
        }
        else
        {
            Debug.Log("Process purchase failure. Unrecognized product: " + args.purchasedProduct.definition.id);
        }

        // Complete tells Unity IAP the transaction is finished, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Handheld.StopActivityIndicator();
        isPurchaseInProgress = false;

        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("On purchase failed. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }


    #endregion


    #region Public interface

    public void BuyNoAds()
    {
        if (!isPurchaseInProgress)
        {
            // Indicator and guard are set only when BuyProductID actually started a purchase.
            if (BuyProductID(productIDNoAds))
            {
                Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
                Handheld.StartActivityIndicator();
                isPurchaseInProgress = true;
            }
        }
    }

    #endregion


    bool IsAndroidTablet()
    {
        // Screen size in inches from pixels over dpi; example: 1080x1920 at 320 dpi gives 3.375 by
        // 6 inches, a diagonal of about 6.88, so an Android device counts as a tablet.
        float screenWidth = Screen.width / Screen.dpi;
        float screenHeight = Screen.height / Screen.dpi;
        float size = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
        return Application.platform == RuntimePlatform.Android && size > 6.5f;
    }

}
