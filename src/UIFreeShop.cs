/*
 * Shows the free coins offers. checkItems turns each fixed entry (Facebook login, invite, like,
 * rate, YouTube subscribe) on or off from the Facebook session and saved flags, and counts those
 * plus product links not yet clicked. Activate clears the grid and starts updateStuff, which polls
 * every 0.1 seconds and rebuilds the link items only when that count changes. HasItems lets other
 * code ask whether any offer is left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class UIFreeShop : MonoBehaviour
{
	public GameObject facebookConnect;
	public GameObject facebookInviteFriend;
	public GameObject facebookLike;
	public GameObject facebookRate;
	public GameObject subscribeYoutube;
	public UIGrid grid;
	public UILinkItem item;
	public GameObject inapp;

	private int items;

	protected void Start()
	{
		useGUILayout = false;
	}

	public bool HasItems()
	{
		return checkItems() > 0;
	}

	protected void Activate()
	{
		// Zero makes the first poll rebuild, unless checkItems also returns 0, in which case the
		// grid just emptied stays empty.
		items = 0;
		foreach (var existed in grid.GetComponentsInChildren<UILinkItem>())
		{
            DestroyImmediate(existed.gameObject);
		}

		StartCoroutine(updateStuff());
	}

	// Hiding the panel under a message stopped the list's polling; the list itself is kept.
	protected void OnMessageClosed()
	{
		StartCoroutine(updateStuff());
	}

	private IEnumerator updateStuff()
	{
		while (true)
		{
			// Only the total is compared, so a change that keeps the count the same does not
			// rebuild the grid.
			if (checkItems() == items)
			{
				yield return new WaitForSeconds(.1f);
				continue;
			}

			items = checkItems();

			foreach (var currentItem in grid.GetComponentsInChildren<UILinkItem>())
			{
                DestroyImmediate(currentItem.gameObject);
			}

			var list = ProductInfo.Instance.links;

			foreach (var info in list)
			{
				// Links already clicked are skipped, matching how checkItems counts them.
				if (GSApp.GameClicked(info))
				{
					continue;
				}

				var linkItem = ComponentUtils.Clone<UILinkItem>(item);
				linkItem.info = info;
				linkItem.IsFromFreeShop = true;
				linkItem.transform.parent = grid.transform;
				linkItem.transform.localPosition = Vector3.zero;
				linkItem.transform.localScale = Vector3.one;
				linkItem.transform.localRotation = Quaternion.identity;
			}
			
            grid.Reposition();
			yield return new WaitForSeconds(.1f);
		}
	}

	private int checkItems()
	{
		// Each check also shows or hides its entry, so calling this refreshes the fixed entries as
		// a side effect.
		var items = 0;

		var fbSessionValid = Facebook.IsSessionValid();

        //Login
        var show = !fbSessionValid && !GSApp.HasEverLoggedInFb;
		facebookConnect.SetActive(show);
		if (show) items++;

        //Invite
		show = fbSessionValid && !GSApp.HasEverInvitedFriend;
		facebookInviteFriend.SetActive(show);
		if (show) items++;

        //Like game
		show = fbSessionValid && !GSApp.HasEverLiked;
		facebookLike.SetActive(show);
		if (show) items++;

        //Rate game
		show = !GSApp.HasEverRated;
		facebookRate.SetActive(show);
		if (show) items++;

        //Subscribe to youtube
		show = !GSApp.HasEverSubscribedYoutube;
		subscribeYoutube.SetActive(show);
		if (show) items++;


		var list = ProductInfo.Instance.links;
		foreach (var info in list)
		{
			if (!GSApp.GameClicked(info))
			{
				items++;
			}
		}
		return items;
	}

	private void OfferWallClick()
	{
        print("offerWall");
		TapJoyHandler.startOfferWall();
	}

	private void Back()
    {
		UI.instance.ShowPanel(inapp);
	}
}
