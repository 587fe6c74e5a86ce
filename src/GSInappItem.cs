/*
 * Describes an in-app purchase item whose bought state is stored in PlayerPrefs under the object's
 * name. Purchase only shows the progress panel and starts the Google purchase; it does not set
 * IsBought.
 */
using UnityEngine;

public class GSInappItem: MonoBehaviour {
	public string title;
	public string countNumber;
	
	public string iosID;
	public string androidID;
	public float price;
	public int amount;
	public string spritename;
	public bool nonConsumable;
	
	public bool IsBought {
		// A price of 0 counts as bought without any stored flag; items whose GameObjects share a
		// name share one flag.
		get { return price == 0 || PlayerPrefs.GetInt(name + "IsBought") == 1; }
		set {
			PlayerPrefs.SetInt(name + "IsBought", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
	
	public void Purchase(){
		UI.instance.unlockPanel.InAppInProgress();
		
		GoogleIAB.purchaseProduct(androidID, "magic");
	
	}
}
