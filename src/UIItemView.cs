/*
 * Shows one rider part in the shop with its title, price and icon, and shows or hides the buy and
 * sell buttons according to the part's CanBuy and CanSell. Buy and Sell change the money balance
 * and the bought flag, then send ItemChanged up the hierarchy so a parent can refresh. Wear hands
 * the part to the enclosing customize screen.
 */
using UnityEngine;

public class UIItemView : MonoBehaviour
{
    #region Fields and Properties

    public GSRiderPart item;
    public UIAtlas atlas;
    public UILabel title;
    public UILabel price;
    public UISprite icon;
    public UIButton buy;
    public UIButton sell;


    #endregion

    #region Protected methods

    protected void Start()
    {
        useGUILayout = false;
        UpdateView();
    }

    #endregion

    #region Private methods

    private void UpdateView()
    {
        if (item)
        {
            title.text = item.title;
            int p = item.price;
            if (item.IsBought)
            {
                // An owned part shows half its price with integer division, so 251 shows 125; a
                // price that works out to 0 or less leaves the label empty.
                p = item.price/2;
            }
            
            if (p > 0)
            {
                price.text = p.ToString();
            }
            else
            {
                price.text = string.Empty;
            }
            icon.atlas = atlas;
            // The icon sprite is looked up by the part's game object name in the assigned atlas.
            icon.spriteName = item.gameObject.name;
            sell.gameObject.SetActive(item.CanSell());
            buy.gameObject.SetActive(item.CanBuy());
        }
    }

    #endregion

    #region Button actions

    private void Sell()
    {
        if (item.CanSell())
        {
            // The refund is the part's BackPrice, applied only after the player confirms.
            UI.instance.Quest(string.Empty, Localizator.Get(LocalizatorStrings.SellItemRequest), () =>
            {
                GSApp.Moneys += item.BackPrice;
                item.IsBought = false;
                SendMessageUpwards("ItemChanged", SendMessageOptions.DontRequireReceiver);
            }, false);
        }
    }

    private void Buy()
    {
        if (item.CanBuy())
        {
            // With too few coins nothing is bought and the player is offered more coins instead;
            // ItemChanged is sent on both paths.
            if (GSApp.Moneys < item.price)
            {
                UI.instance.Quest(string.Empty, Localizator.Get(LocalizatorStrings.BuyMoreCoinsRequest), () =>
                {
                    UI.instance.GetMoreCoins(); 
                }, false);
            }
            else
            {
                GSApp.Moneys -= item.price;
                item.IsBought = true;
            }
            SendMessageUpwards("ItemChanged", SendMessageOptions.DontRequireReceiver);
        }
    }


    private void Wear()
    {
        ComponentUtils.GetParentComponent<UICustomize>(this).ItemSelected(item);
    }

    #endregion
}
