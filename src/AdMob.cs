/*
 * Routes ad requests from game code to one shared Android banner object, which Awake creates.
 * Every static call checks ProductInfo.Instance.IsShowAd first, so with that flag off they do
 * nothing. While the component is enabled, a "PurchaseSucceeded" message through Messenger hides
 * the banner at once. When the app regains focus, it either requests a new interstitial after a
 * full-screen ad, or in the main scene counts focus returns and sometimes shows a fallback
 * full-screen ad.
 */
using UnityEngine;

public class AdMob : MonoBehaviour
{
	/// <summary>
	/// Static but assigned only in Awake, so the static methods need an AdMob instance to have
	/// woken first.
	/// </summary>
	private static AdMobBanner banner;
    private bool isPurchased;
    
	void Awake()
    {
        banner = new AdMobBannerAndroid();
    }

    void OnEnable()
	{
        Messenger.AddListener("PurchaseSucceeded", HideBannerNow);
	}

	void OnDisable()
	{
        Messenger.RemoveListener("PurchaseSucceeded", HideBannerNow);
	}

    /// <summary>
    /// Показ smart-баннера.
    /// </summary>
	public static void ShowBanner()
	{
        if (ProductInfo.Instance.IsShowAd)
            banner.Show();
	}

    /// <summary>
    /// Показ not smart-баннера.
    /// </summary>
	public static void ShowNotSmartBanner()
	{
        if (ProductInfo.Instance.IsShowAd)
            banner.ShowNotSmart();
	}

    /// <summary>
    /// Показ полонноэкранной рекламы.
    /// </summary>
    public static void ShowFullscreenBanner()
    {
        if (ProductInfo.Instance.IsShowAd)
            banner.ShowFullscreen();
    }

    /// <summary>
    /// Показ полонноэкранной рекламы 10, вызывается в главном меню.
    /// </summary>
    public static void ShowFullscreenBanner10()
    {
        if (ProductInfo.Instance.IsShowAd)
            banner.ShowFullscreenBanner10();
    }

    /// <summary>
    /// Прямое удаление баннера после покупки.
    /// </summary>
    public void HideBannerNow()
    {
        isPurchased = true;
        // Unlike HideBanner, this skips the IsShowAd check, so the banner is removed whatever that
        // flag holds.
        banner.Hide();
    }

    /// <summary>
    /// Скрытие баннера, вызывается во всех остальных случаях
    /// </summary>
    public static void HideBanner()
    {
        if (ProductInfo.Instance.IsShowAd)
            banner.Hide();
    }

    /// <summary>
    /// Three level polnoekran
    /// </summary>
    public static void IncreaseThreeCount()
    {
        if (ProductInfo.Instance.IsShowAd)
            banner.IncreaseThreeCount();
    }

    /// <summary>
    /// Ten level polnoekran
    /// </summary>
    public static void IncreaseTenCount()
    {
        if (ProductInfo.Instance.IsShowAd)
            banner.IncreaseTenCount();
    }

    protected void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            // isShowingFullAd is set whenever an interstitial or fallback ad was just shown.
            // Returning from that ad clears it and requests the next interstitial, and this focus
            // is not counted.
            if (banner.isShowingFullAd)
            {
                banner.isShowingFullAd = false;
                print("in focus from full screen");
                banner.PrepareFullscreen();
            }
            else if (Application.loadedLevelName == ProductInfo.Instance.mainScene)
            {
                int count = PlayerPrefs.GetInt("FullScreenFocusCount", 0);
                ++count;
                print("focus count " + count);
                // With 5 stored, count becomes 6 and an ad shows because 6 is over 4 and even; 7
                // shows none. Ads show on 6, 8 and so on up to 40, then the stored count drops to
                // 5, so the cycle repeats instead of growing.
                if (count > 4 && count % 2 == 0 && ProductInfo.Instance.IsShowAd)
                {
                    banner.isShowingFullAd = true;
                    FullScreenAds.showFullScreen();
                }
                if (count == 40)
                    count = 5;
                PlayerPrefs.SetInt("FullScreenFocusCount", count);
            }
            else
                print("back to focus no fullscreen no count");
        }
    }
}
