/*
 * Shows one link to another game. Every click opens its URL, but only the first recorded click
 * grants 100 coins and removes the bonus badge. Start also removes the badge if the link was
 * already clicked.
 */
using UnityEngine;

public class UILinkItem : MonoBehaviour
{
    #region Fields and Properties
    public LinkInfo info;
    public UILabel title;
    public UISlicedSprite image;
	public Material material;
	public GameObject plusCoins;
	public UILabel plusCoinsLabel;
	public bool IsFromFreeShop = false;
    
    #endregion

    #region Unity methods

    protected void Start()
    {
		plusCoins.SetActive(true);

		if (GSApp.GameClicked(info))
		{
			Destroy(plusCoins.gameObject);
		}
		title.text = info.title;
		image.spriteName = info.spriteName;
        GAClick goal = gameObject.AddComponent<GAClick>();

		// The GAClick action depends on whether the item sits in the free shop.
		goal.Action = IsFromFreeShop ? GA.Actions.ClickFreeShopButton : GA.Actions.ClickOtherGames;
		goal.Label = info.title;
    }

	protected void OnClick()
	{
		Application.OpenURL(info.url);
		if (!GSApp.GameClicked(info))
		{
			GSApp.Moneys += 100;
			GSApp.ClickGame(info);
			Destroy(plusCoins.gameObject);
		}
	}

	#endregion
}
