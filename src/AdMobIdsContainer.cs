/*
 * A serializable holder of ad unit ids by platform and ad kind; AdMobBannerAndroid's constructor
 * reads the Android four.
 */
using System;

[Serializable]
public class AdMobIdsContainer
{
	public string iPhone;
	public string iPad;
	public string iOSSmart;
	public string iOSFullscreen;
	
	public string AndroidHandlets;
	public string AndroidTablets;
    public string AndroidSmart;
    public string AndroidFullscreen;
}
