/*
 * Shows the purchase offer for unlocking either one package or all packs, plus the progress, error
 * or done state of an in-app purchase. unlockOneActive picks which offer DefaultView builds;
 * ShowUnlockOne and ShowSpecialOffer switch it and redraw, and Back resets it to the single
 * package. The InApp methods hide the offers, show a state line, and set the static
 * IsInAppInProgress. Because every instance shares that flag, reopening the panel during a
 * purchase shows the in-progress text instead of the offers.
 */
using UnityEngine;

public class UIPackageUnlock : MonoBehaviour {
	public static bool IsInAppInProgress = false;
	public PackageInfo package { get; set; }
	public GameObject unlockAll;
	public GameObject unlockOne;
	public GameObject inProgress;
	public GameObject back;
	/// <summary>
	/// True shows the single-package offer; false shows the all-packs offer.
	/// </summary>
	private bool unlockOneActive = true;
	public UILabel labelDesc;
	public UILabel labelGoods;
	public UILabel labelState;
	public UIButton specialOfferButton;
	
	private void Activate()
	{
		DisableAll();
		if(IsInAppInProgress)
		{
			ChangeStateText(Localizator.Get(LocalizatorStrings.InProgress));
		}
		else
		{
			DefaultView();
		}
	}
	
	private void DefaultView()
	{
		unlockAll.SetActive(!unlockOneActive);
		unlockOne.SetActive(unlockOneActive);
		
		labelDesc.gameObject.SetActive(true);
		labelGoods.gameObject.SetActive(true);
		// The special-offer button and the remove-ads line both appear only when ads are currently
		// shown.
		specialOfferButton.gameObject.SetActive(ProductInfo.Instance.IsShowAd);
		
		labelGoods.text = string.Empty;
		if (unlockOneActive)
		{
			var unlock = package.unlock;
			// The price uses two decimals, so 1.5 shows as 1.50; coin amounts use group
			// separators, so 10000 shows as 10,000.
			labelDesc.text = string.Format(Localizator.Get(LocalizatorStrings.UnlockPackageDescription), unlock.price.ToString("0.00"));
			// Counts only paid levels: a package with 12 levels, 3 of them free, lists 9.
			labelGoods.text += "- " + string.Format(Localizator.Get(LocalizatorStrings.UnlockPackageLevelDescription), package.levels.Length - package.freeLevelsCount, package.title);
			if (ProductInfo.Instance.IsShowAd)
			{
				labelGoods.text += "\n- " + Localizator.Get(LocalizatorStrings.RemoveAds);
			}
			labelGoods.text += "\n- " + string.Format(Localizator.Get(LocalizatorStrings.UnlockPackageCoinsDescription), unlock.amount.ToString("#,##0"));
		}
		else
		{
			var unlockAll = ProductInfo.Instance.unlockAllPacks;
			labelDesc.text = string.Format(Localizator.Get(LocalizatorStrings.UnlockPackageDescription), unlockAll.price.ToString("0.00"));
			labelGoods.text += "- " + string.Format(Localizator.Get(LocalizatorStrings.UnlockPackageAllLevelDescription), ProductInfo.Instance.LevelCounts);
			if (ProductInfo.Instance.IsShowAd)
			{
				labelGoods.text += "\n- " + Localizator.Get(LocalizatorStrings.RemoveAds);
			}
			labelGoods.text += "\n- " + string.Format(Localizator.Get(LocalizatorStrings.UnlockPackageCoinsDescription), unlockAll.amount.ToString("#,##0"));
		}
	}
	
	private void DisableAll()
	{
		unlockAll.SetActive(false);
		unlockOne.SetActive(false);
		inProgress.SetActive(false);
		labelDesc.gameObject.SetActive(false);
		labelGoods.gameObject.SetActive(false);
	}
	
	private void ChangeStateText(string text)
	{
		// A null or empty text hides the state line instead of showing a blank one.
		if(string.IsNullOrEmpty(text))
		{
			inProgress.SetActive(false);
		}
		else
		{
			inProgress.SetActive(true);
			labelState.text = text;
		}
	}

	private void BuyAll()
	{
		ProductInfo.Instance.unlockAllPacks.Purchase();
	}
	
	private void BuyOne()
	{
		package.unlock.Purchase();
	}
	
	public void Back()
	{
		unlockOneActive = true;
		// In the main scene the panel just switches back; from any other scene the main menu is
		// loaded.
		if(Application.loadedLevelName == ProductInfo.Instance.mainScene)
		{
			UI.instance.ShowPanel(this.back);
		}
		else
		{
			UI.instance.LoadMainMenu();
		}
	}

	private void ShowUnlockOne()
	{
		unlockOneActive = true;
		Activate();
	}

	private void ShowSpecialOffer()
	{
		unlockOneActive = false;
		Activate();
	}
	
	public void InAppError(string error)
	{
		DisableAll();
		ChangeStateText(Localizator.Get(LocalizatorStrings.Error));
		IsInAppInProgress = false;
	}
	
	public void InAppInProgress()
	{
		DisableAll();
		ChangeStateText(Localizator.Get(LocalizatorStrings.InProgress)); // "В процессе"
		IsInAppInProgress = true;
	}
	
	public void InAppComplete()
	{
		DisableAll();
		ChangeStateText(string.Format("{0}!", Localizator.Get(LocalizatorStrings.Done)));
		IsInAppInProgress = false;
	}
}
