/*
 * A single part in the rider customisation list. UpdateView redraws the price, icon, worn mark,
 * lock mark and background from the item, and a click passes the item to the parent UICustomize.
 */
using UnityEngine;

public class UIRiderPartView : MonoBehaviour {
	public GSRiderPart item;
	public UILabel price;
	public UITexture icon;
	public UISprite current;
	public UISprite background;
	public UISprite Locked;
	public bool selected = false;

	public void UpdateView()
	{
		//update price
		if(!item.IsBought)
		{
			price.text = item.price.ToString();
		}
		else
		{
			price.text = string.Empty;
		}
		
		//update icon
		var mat = ComponentUtils.Clone(icon.material);
		mat.mainTexture = item.icon;
		icon.material = mat;
		
		//update current
		current.gameObject.SetActive(item.IsWeared);

		//update locked
		if(item.UnlockComponent)
		{
			Locked.gameObject.SetActive(!item.UnlockComponent.Unlock.IsUnlocked);
		}

		//update background
		if(selected)
		{
			background.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
		else if(item.IsBought)
		{
			background.color = new Color(.6f, .6f, .6f, 1.0f);
		}
		else
		{
			background.color = new Color(.3f, .3f, .3f, 1.0f);
		}
	}

	void OnClick()
	{
		var custom = ComponentUtils.GetParentComponent<UICustomize>(this);
		custom.ItemSelected(item);
	}
}
