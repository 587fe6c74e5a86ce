/*
 * An empty iOS subclass, so every ad method keeps the base no-op behavior.
 */
using UnityEngine;

public class AdMobBannerIos : AdMobBanner
{
	public AdMobBannerIos ()
	{
	}
}
