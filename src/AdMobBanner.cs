/*
 * Holds the state that platform banners share: ad ids, shown and smart flags, and two level
 * counters whose flags the subclass fullscreen methods consume. The show, hide and fullscreen
 * methods here are empty virtual hooks.
 */
using UnityEngine;

public class AdMobBanner
{
	protected bool isShown;
    protected bool isNeedToShowFullscreen;
    protected bool isNeedToShowFullScreen10;
    protected int threeCount;
    protected int tenCount;

    public bool isShowingFullAd;
    protected bool isSmart = true;

	protected string bannerId = string.Empty;
	protected string smartBannerId = string.Empty;
	protected string fullScreenBannerId = string.Empty;

    protected bool isFirstShow = true;
	
	protected void Initialize()
	{
        if (ProductInfo.Instance.IsShowAd)
        {
            // The id follows isSmart, so switching banner kind means setting isSmart before
            // calling Initialize again.
            AdMobAndroid.init(isSmart ? smartBannerId : bannerId);
            PrepareFullscreen();
        }
	}

    public void IncreaseThreeCount()
    {
        ++threeCount;
        if (threeCount >= 3)
        {
            threeCount = 0;
            isNeedToShowFullscreen = true;
        }
    }

    public void IncreaseTenCount()
    {
        ++tenCount;
        // The first cycle fires on the third call and later ones every seventh, so flags are
        // raised at calls 3, 10 and 17.
        if (tenCount >= 3 && isFirstShow)
        {
            isFirstShow = false;
            tenCount = 0;
            isNeedToShowFullScreen10 = true;
        }
        else if (tenCount >= 7)
        {
            tenCount = 0;
            isNeedToShowFullScreen10 = true;
        }
    }
	
	public virtual void Show ()
	{
	}

    public virtual void ShowNotSmart()
    {
    }
	
	public virtual void Hide ()
	{
	}
	
	public virtual void PrepareFullscreen()
	{
	}
	
	public virtual void ShowFullscreen()
	{
	}

    public virtual void ShowFullscreenBanner10()
    {
    }
}
