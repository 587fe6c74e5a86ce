/*
 * Shows one coin pack: a localized coin title with the amount, the price to two decimals, and an
 * icon. Buy asks for confirmation first and only then starts the Google Play purchase for the
 * pack's Android product id.
 */
using UnityEngine;

public class UIInappView : MonoBehaviour {
	#region Fields and Properties

	public GSInappItem item;
	public UILabel title;
	public UILabel price;
	public UISprite icon;

	#endregion

	#region Protected methods

	protected void Start() {
		useGUILayout = false;
		UpdateView();
	}

	#endregion

	#region Private methods

	private void UpdateView() {
		// A view with no item assigned keeps its template text.
		if (item) {
			title.text = string.Format("{0}\n{1}", Localizator.Get(LocalizatorStrings.Coins), item.countNumber);
			price.text = item.price.ToString("0.00");
			icon.spriteName = item.spritename;
		}
	}

	#endregion

	#region Button actions

	protected void Buy() {
		UI.instance.Quest(Localizator.Get(LocalizatorStrings.BuyMoreCoins),
			Localizator.Get(LocalizatorStrings.BuyMoreCoinsRequest),
			() => {
				print(item.androidID);
				GoogleIAB.purchaseProduct(item.androidID, "magic");
			}, false);
	}

	#endregion
}
