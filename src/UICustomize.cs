/*
 * Runs the rider customization screen. On Activate it finds the scene's GSCharacter, raises the
 * lift and lists the Head parts in the grid. Picking a group rebuilds the grid from that group's
 * parts, and picking a part either asks to unlock it or puts it on the character, then refreshes
 * price, tab highlights and selection marks. The price is the sum of worn unbought parts and
 * decides whether Buy or Apply shows. Apply charges and saves the character's config, while Back
 * and GetMoreCoins reset the character to the saved config.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

/// <summary>
/// Ui customize.
/// </summary>
public class UICustomize : MonoBehaviour
{
    public UIPanel clip;
    public UIGrid grid;
	public UILabel moneysLabel;
	public UIRiderPartView viewSource;
	public UILabel price;
	public UIButton buy;
	public UIButton apply;
	public GameObject back;
	public GSRiderPart.Group activeGroup;
	
    private Vector3 startPos;
    private Vector4 startCliping;
    private Animation BikeLift;
    private List<UIRiderPartView> currentPartsInGrid = new List<UIRiderPartView>();
    private GSCharacter character;
	private UIRiderPartGroup[] groupViews;
	private void Awake()
    {
        // Saved so GroupSelected can scroll the list back to its start each time it rebuilds.
        startPos = clip.transform.localPosition;
        startCliping = clip.clipRange;
    }

	/// <summary>
	/// Activate this instance.
	/// </summary>
	private void Activate()
    {
        // Must be found before GroupSelected runs, because updateGroups and updatePrice read this
        // character.
        character = (GSCharacter)FindObjectOfType(typeof(GSCharacter));

        groupViews = GetComponentsInChildren<UIRiderPartGroup>();

        BikeLift = ((UICustomizeLift)FindObjectOfType(typeof(UICustomizeLift))).animation;
        // Plays the lift animation forward at double speed; OnClose plays it backwards with -2.
        AnimateLift(2);

		BroadcastMessage("UpdateView");

		GroupSelected(GSRiderPart.Group.Head);

		updatePrice();
	}

	/// <summary>
	/// Raises the close event.
	/// </summary>
	private void OnClose()
	{
		AnimateLift(-2);

		// Destroy is deferred to the end of the frame; the list is cleared so a later rebuild does
		// not touch these views again.
		foreach (var child in currentPartsInGrid)
		{
			Destroy(child.gameObject);
		}
		currentPartsInGrid.Clear();

		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Animates the lift.
	/// </summary>
	/// <param name="speed">Speed.</param>
	private void AnimateLift(float speed)
    {
		if (BikeLift != null)
		{
	        var state = BikeLift.animation["Take 001"];
			state.speed = speed;
			// When reversing a clip that has stopped, it starts from its end; if it is still
			// playing it turns back from its current time.
			if (speed < 0)
			{
				state.time = BikeLift.isPlaying ? state.time : state.length;
			}
			BikeLift.Play();
		}
    }

	/// <summary>
	/// Updates the view.
	/// </summary>
	private void UpdateView()
    {
		moneysLabel.text = GSApp.Moneys.ToString();
    }

	/// <summary>
	/// Items the changed.
	/// </summary>
	private void ItemChanged()
	{
		BroadcastMessage("UpdateView");
	}

	/// <summary>
	/// Selects the item.
	/// </summary>
    public void ItemSelected(GSRiderPart part)
    {
        // A locked part with a buyout price asks the player to pay; with no buyout price only the
        // unlock condition is shown.
        if (part.UnlockComponent && !part.UnlockComponent.Unlock.IsUnlocked)
        {
            if (part.UnlockComponent.BuyoutPrice > 0)
            {
                UI.instance.Quest(Localizator.Get(LocalizatorStrings.Unlock), string.Format(Localizator.Get(LocalizatorStrings.UnlockPayRequest), part.UnlockComponent.Unlock.GetDescription(), part.UnlockComponent.BuyoutPrice), (answer) =>
                {
                    if (answer)
                    {
                        // Too few coins leads to an offer to get more; otherwise the price is
                        // charged and the unlock marked bought, and the part is not put on here.
                        if (!GSApp.HaveEnoughMoney(part.UnlockComponent.BuyoutPrice))
                        {
                            UI.instance.Quest(Localizator.Get(LocalizatorStrings.GetMoreCoins), string.Format(Localizator.Get(LocalizatorStrings.UnlockMoreCoinsRequest), part.UnlockComponent.BuyoutPrice), (res2) =>
                            {
                                if (res2)
                                {
                                    UI.instance.GetMoreCoins();
                                }
                            }, false);
                        }
                        else
                        {
                            GSApp.Buy(part.UnlockComponent.BuyoutPrice);
                            part.UnlockComponent.Unlock.IsBought = true;
                        }
                    }
                }, false);
            }
            else
            {
                UI.instance.Message(Localizator.Get(LocalizatorStrings.Locked), part.UnlockComponent.Unlock.GetDescription(), null);
            }
        }
        else
        {
            // An unlocked part is tried on right away; paying for it happens only in Apply.
            character.AddPart(part);
            BroadcastMessage("UpdateView");
            updatePrice();
            updateGroups();
            Resources.UnloadUnusedAssets();
        }
    }

	private void updatePrice()
	{
		var sum = calculateSum();
		// Example: worn unbought parts priced 100 and 50 show "$150" with Buy; if every worn part
		// is bought, Apply shows instead.
		if (sum > 0)
		{
			price.text = string.Format("${0}", sum);
			buy.gameObject.SetActive(true);
			apply.gameObject.SetActive(false);
		}
		else
		{
			price.text = string.Empty;
			buy.gameObject.SetActive(false);
			apply.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Raises the selected event.
	/// </summary>
	/// <param name="group">Group.</param>
	public void GroupSelected(GSRiderPart.Group group)
    {
		foreach (var child in currentPartsInGrid)
		{
            // DestroyImmediate rather than Destroy, since deferred destruction would leave the old
            // views under the grid when Reposition runs below.
            DestroyImmediate(child.gameObject);
		}
		currentPartsInGrid.Clear();
        
		Resources.UnloadUnusedAssets();

		activeGroup = group;
		foreach (var part in GSRiderPart.LoadParts(group))
		{
			var riderPartView = ComponentUtils.Clone<UIRiderPartView>(viewSource);
			riderPartView.item = part;
			// After reparenting, the local transform is reset so each clone sits at the grid's
			// origin at unit scale before the grid lays them out.
			riderPartView.transform.parent = grid.transform;
			riderPartView.transform.localPosition = Vector3.zero;
			riderPartView.transform.localRotation = Quaternion.identity;
			riderPartView.transform.localScale = Vector3.one;
			currentPartsInGrid.Add(riderPartView.GetComponent<UIRiderPartView>());
		}

        clip.transform.localPosition = startPos;
        clip.clipRange = startCliping;
		grid.Reposition();

		updateGroups();
	}

	private void updateGroups()
	{
		foreach (var groupView in groupViews)
		{
			// The active group's tab splash turns white, every other tab black.
			if (groupView.group == activeGroup)
			{
                groupView.splash.color = Color.white;
			}
			else
            {
                groupView.splash.color = Color.black;
			}
		}

		var config = character.Config;
        foreach (var item in currentPartsInGrid)
        {
			// A part counts as worn when its object's name appears in the character's config.
			if (config.Contains(item.item.gameObject.name))
			{
				item.selected = true;
			}
			else
			{
                item.selected = false;
			}
			item.UpdateView();
		}
	}

	/// <returns>The sum.</returns>
	private int calculateSum()
	{
		var result = 0;
		var parts = character.GetParts().Select(p => p.GetUIPart());
		foreach (var part in parts)
		{
			// Only unbought parts add to the sum, so it is 0 when every worn part is already
			// bought.
			if (!part.IsBought)
			{
				result += part.price;
			}
		}
		return result;
	}

	/// <summary>
	/// Apply this instance.
	/// </summary>
	private void Apply()
	{
		var price = calculateSum();
		// Nothing to pay: the config is saved and the screen left.
		if (price == 0)
		{
			GSApp.Character = character.config;
			Back();
			return;
		}

		if (price <= GSApp.Moneys)
		{
            var items = new List<string>();
			var parts = character.GetParts();
			// Every worn part is marked bought, but only the names of newly bought ones go to the
			// analytics call.
			foreach (var part in parts)
			{
				if (!part.IsBought)
				{
                    items.Add(part.gameObject.name);
				}
				part.IsBought = true;
			}
            GA.CharacterShopPurchase(items.ToArray());
            
			GSApp.Buy(price);
			GSApp.Character = character.config;
			// Listeners get the new config through the CharacterConfigChanged message.
			Messenger<string>.Invoke("CharacterConfigChanged", character.config);
			Back();
		}
		else
		{
			GetMoreCoins();
		}
	}

	/// <summary>
	/// Back this instance.
	/// </summary>
	private void Back()
    {
        var character = (GSCharacter)FindObjectOfType(typeof(GSCharacter));
        // Resets the character to the saved config, so leaving without Apply drops any try-ons;
        // after Apply this is the config just saved.
        character.Config = GSApp.Character;

        UI.instance.ShowPanel(back);
	}

	/// <summary>
	/// Gets the more coins.
	/// </summary>
	private void GetMoreCoins()
	{
		var character = (GSCharacter)FindObjectOfType(typeof(GSCharacter));
		// Same reset as Back, so unpaid try-ons are dropped before the coin offer opens.
		character.Config = GSApp.Character;
		
		UI.instance.GetMoreCoins();
	}
}
