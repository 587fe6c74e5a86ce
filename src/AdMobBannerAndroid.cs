/*
 * Switches between a smart banner at the top and a fixed-size centered banner, re-running
 * Initialize when the kind changes. Hide destroys a smart banner but only hides a plain one, which
 * ShowNotSmart can later reshow. The fullscreen methods consume the base-class flags: they prefer
 * a loaded interstitial, fall back to FullScreenAds, and otherwise just request one.
 */
using UnityEngine;

public class AdMobBannerAndroid : AdMobBanner
{
	private bool isTablet;
    private bool isHidden;

	public AdMobBannerAndroid()
	{
        if (AndroidUtils.IsTablet)
        {
            bannerId = ProductInfo.Instance.adMobIds.AndroidTablets;
            isTablet = true;
        }
		else
            bannerId = ProductInfo.Instance.adMobIds.AndroidHandlets;
		
        smartBannerId = ProductInfo.Instance.adMobIds.AndroidSmart;
		fullScreenBannerId = ProductInfo.Instance.adMobIds.AndroidFullscreen;

		Initialize();
	}
	
	public override void Show ()
	{
		// Hide runs while isSmart is still false, so the plain banner is hidden rather than
		// destroyed; Initialize then uses the smart id.
		if(!isSmart)
		{
			Hide();
			isSmart = true;
			Initialize();
		}
		if (!isShown)
        {
			AdMobAndroid.createBanner(isTablet? 
                AdMobAndroidAd.tablet468x60 : 
                AdMobAndroidAd.smartBanner, AdMobAdPlacement.TopCenter);
            isShown = true;
            // The new banner replaces a hidden plain one, which can no longer be reshown.
            isHidden = false;
        }
		
	}

    public override void ShowNotSmart()
    {
		// Tablets never switch kind here; they keep the current isSmart and the 468x60 size.
		if(!isTablet && isSmart)
		{
			Hide();
			isSmart = false;
			Initialize();
		}
		
		if (!isShown)
        {
			// This reuses the hidden plain banner instead of creating a second one.
			if(isHidden)
			{
				AdMobAndroid.hideBanner(false);
				isHidden = false;
			}
			else
				AdMobAndroid.createBanner(isTablet? 
                	AdMobAndroidAd.tablet468x60 : 
                    AdMobAndroidAd.phone320x50, AdMobAdPlacement.Centered);
            isShown = true;
        }
    }
	
	public override void Hide ()
	{
        if (isShown)
		{
			if(isSmart)
				AdMobAndroid.destroyBanner();
			else
			{
				AdMobAndroid.hideBanner(true);
				isHidden = true;
			}
			isShown = false;
		} 
	}
	
	public override void PrepareFullscreen()
	{
        AdMobAndroid.requestInterstital(fullScreenBannerId);
	}
	
	public override void ShowFullscreen()
	{
		if (AdMobAndroid.isInterstitalReady() && isNeedToShowFullscreen)
		{
			isShowingFullAd = true;
            isNeedToShowFullscreen = false;
			AdMobAndroid.displayInterstital();	
		}
        else if (isNeedToShowFullscreen && !AdMobAndroid.isInterstitalReady())
        {
            isShowingFullAd = true;
            FullScreenAds.showFullScreen();
            isNeedToShowFullscreen = false;
        }
		else 
        {
            // With no flag pending, this only preloads an interstitial so one may be ready next
            // time.
            PrepareFullscreen();
			isShowingFullAd = false;
        }
	}

    /// <summary>
    /// Follows the same three-way choice as ShowFullscreen, but uses the flag raised by
    /// IncreaseTenCount.
    /// </summary>
    public override void ShowFullscreenBanner10()
    {
        if (AdMobAndroid.isInterstitalReady() && isNeedToShowFullScreen10)
        {
            isShowingFullAd = true;
            isNeedToShowFullScreen10 = false;
            AdMobAndroid.displayInterstital();
        }
        else if (isNeedToShowFullScreen10 && !AdMobAndroid.isInterstitalReady())
        {
            isShowingFullAd = true;
            FullScreenAds.showFullScreen();
            isNeedToShowFullScreen10 = false;
        }
        else
        {
            PrepareFullscreen();
            isShowingFullAd = false;
        }
    }
}
