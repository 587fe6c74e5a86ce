/*
 * Describes a linked app whose url is built from its market and App Store ids by
 * ProductInfo.GetFullVersionUrl.
 */
using UnityEngine;

public class LinkInfo: ScriptableObject {
	public string title;
	public string appstoreId;
	public string marketId;
	public string spriteName;
	
	public string url {
        get { return ProductInfo.GetFullVersionUrl(marketId, appstoreId); }
	}
}
