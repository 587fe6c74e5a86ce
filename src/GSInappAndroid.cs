/*
 * Handles Google Play in-app billing for unlockable packs, an unlock-all item and consumable coin
 * items. Start restores purchases once per device. On a successful inventory query, pack ownership
 * is rebuilt from the store, and coins are credited only for packs not already marked bought. A
 * new purchase credits a pack at once. Consumables are first consumed and credited in the consume
 * callback. Event handlers are attached only while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GSInappAndroid : MonoBehaviour {
	
	const string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    /// <summary>
    /// The query covers every pack's unlock ID, the unlock-all ID and every consumable ID, so that
    /// the query handler can recognise any returned purchase.
    /// </summary>
    public static void RestorePurchases()
    {
		ProductInfo info = ProductInfo.Instance;    
        List<string> ides = new List<string>();
        foreach (var pack in info.packages)
        {
            ides.Add(pack.unlock.androidID);
        }

        ides.Add(info.unlockAllPacks.androidID);
        foreach (var inapp in info.inappItems)
        {
            ides.Add(inapp.androidID);
        }

		GoogleIAB.queryInventory(ides.ToArray());
    }

    void Start()
    {
		GoogleIAB.init(key);
        StartCoroutine(restore());
    }

    IEnumerator restore()
    {
        // The stored value is written only after a query succeeds, so a device keeps retrying on
        // each start until one does.
        if (PlayerPrefs.GetString("PurchaseRestored") != SystemInfo.deviceUniqueIdentifier)
        {
            yield return new WaitForSeconds(1f);
            RestorePurchases();
        }
    }

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable keeps the static events from calling
    /// a disabled component.
    /// </summary>
    void OnEnable()
    {
        GoogleIABManager.queryInventorySucceededEvent += HandleGoogleIABManagerqueryInventorySucceededEvent;
		GoogleIABManager.purchaseSucceededEvent += HandleIABAndroidManagerpurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += HandleGoogleIABManagerconsumePurchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += HandleGoogleIABManagerPurchaseFailedEvent;
    }


    void OnDisable()
    {
        GoogleIABManager.queryInventorySucceededEvent -= HandleGoogleIABManagerqueryInventorySucceededEvent;
        GoogleIABManager.purchaseSucceededEvent -= HandleIABAndroidManagerpurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= HandleGoogleIABManagerconsumePurchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= HandleGoogleIABManagerPurchaseFailedEvent;
    }

    void HandleGoogleIABManagerPurchaseFailedEvent (string error)
    {
        var str = Localizator.Get(LocalizatorStrings.PurchaseFailMessage);
		
		// The unlock panel gets the raw error, while the player sees a localized message. Closing
		// the message leaves the unlock panel if it is open.
		UI.instance.unlockPanel.InAppError(error);
        UI.instance.Message(string.Empty, str, () =>
        {
            if (UI.instance.unlockPanel.gameObject.activeSelf)
            {
                UI.instance.unlockPanel.Back();
            }
        });
    }

    void HandleGoogleIABManagerqueryInventorySucceededEvent(List<GooglePurchase> arg1, List<GoogleSkuInfo> arg2)
    {
        PlayerPrefs.SetString("PurchaseRestored", SystemInfo.deviceUniqueIdentifier);
        PlayerPrefs.Save();
        // Maps each product ID to whether it was bought before this query. Pack flags are then
        // reset, so ownership comes only from the returned purchases.
        var dic = new Dictionary<string, bool>();
		ProductInfo info = ProductInfo.Instance;
        foreach (var pack in ProductInfo.Instance.packages)
        {
            dic[pack.unlock.androidID] = pack.unlock.IsBought;
            pack.unlock.IsBought = false;
        }
        dic[info.unlockAllPacks.androidID] = info.unlockAllPacks.IsBought;
        info.unlockAllPacks.IsBought = false;

        foreach (var i in info.inappItems)
        {
            // Consumables always count as not previously bought.
            dic[i.androidID] = false;
        }

        bool showMessage = false;

        foreach (var purchase in arg1)
        {
            // The compound |= still runs checkInventory for every purchase, even after one has
            // returned true.
            showMessage |= checkInventory(purchase, dic[purchase.productId]);
        }
        
        if (showMessage)
        {
            UI.instance.Message(string.Empty, Localizator.Get(LocalizatorStrings.ThxForPurchase), null);
        }
    }

    /// <summary>
    /// It checks packs first, then unlock-all, then consumables, and returns true on the first
    /// match. A pack owned before (bought true) is marked again with no coins, and a pack newly
    /// seen is marked and credited.
    /// </summary>
    private bool checkInventory(GooglePurchase purchase, bool bought)
    {
		ProductInfo info = ProductInfo.Instance;
        foreach (var pack in ProductInfo.Instance.packages)
        {
            if (pack.unlock && pack.unlock.androidID == purchase.productId)
            {
                GA.IAP(purchase.orderId, pack.title, pack.unlock.price);
                pack.unlock.IsBought = true;
                if (!bought)
                {
                    GSApp.Moneys += pack.unlock.amount;
                }
                Messenger.Invoke("PurchaseSucceeded");
                
                return true;
            }
        }

        if (info.unlockAllPacks.androidID == purchase.productId)
        {
            GA.IAP(purchase.orderId, info.unlockAllPacks.title, info.unlockAllPacks.price);
            info.unlockAllPacks.IsBought = true;
            if (!bought)
            {
                GSApp.Moneys += info.unlockAllPacks.amount;
            }
            Messenger.Invoke("PurchaseSucceeded");
            return true;
        }

        foreach (var inapp in ProductInfo.Instance.inappItems)
        {
            if (inapp.androidID == purchase.productId)
            {
                GA.IAP(purchase.orderId, inapp.name, inapp.price);
				// Consuming here only starts the credit; the coins are added in the consume
				// callback.
				GoogleIAB.consumeProduct(purchase.productId);
                
                UI.instance.Message(string.Empty, Localizator.Get(LocalizatorStrings.ThxForPurchase), null);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Credits the consumable's coin amount once the store confirms consumption.
    /// </summary>
    void HandleGoogleIABManagerconsumePurchaseSucceededEvent (GooglePurchase purchase)
    {
		ProductInfo info = ProductInfo.Instance;
        foreach (var inapp in info.inappItems)
        {
            if (inapp.androidID == purchase.productId)
            {
                GA.IAP(purchase.orderId, inapp.name, inapp.price);
                GSApp.Moneys += inapp.amount;
                UI.instance.Message(string.Empty, Localizator.Get(LocalizatorStrings.ThxForPurchase), null);
                return;
            }
        }
    }

    void HandleIABAndroidManagerpurchaseSucceededEvent (GooglePurchase purchase)
    {
        // New purchases always show the thank-you message; the panel is then told the purchase
        // finished.
        checkPurchase(purchase, true);
        UI.instance.unlockPanel.InAppComplete();
    }

    /// <summary>
    /// Unlike the restore path, a matched pack or unlock-all always credits its coins. A consumable
    /// is only consumed here and credited in the consume callback.
    /// </summary>
    private void checkPurchase(GooglePurchase purchase, bool showMessage)
    {
		ProductInfo info = ProductInfo.Instance;
        foreach (var inapp in info.inappItems)
        {
            if (inapp.androidID == purchase.productId)
            {
                GoogleIAB.consumeProduct(purchase.productId);
                Messenger.Invoke("PurchaseSucceeded");
                return;
            }
        }

        foreach (var pack in ProductInfo.Instance.packages)
        {
            if (pack.unlock && pack.unlock.androidID == purchase.productId)
            {
                GA.IAP(purchase.orderId, pack.title, pack.unlock.price);
                GSApp.Moneys += pack.unlock.amount;
                pack.unlock.IsBought = true;
                if (showMessage)
                {
                    // Closing the message returns from the unlock panel if it is still open.
                    UI.instance.Message(string.Empty, Localizator.Get(LocalizatorStrings.ThxForPurchase), () =>
                    {
                        if (UI.instance.unlockPanel.gameObject.activeSelf)
                        {
                            UI.instance.unlockPanel.Back();
                        }
                    });
                }
                Messenger.Invoke("PurchaseSucceeded");
                return;
            }
        }

        if (info.unlockAllPacks.androidID == purchase.productId)
        {
            GA.IAP(purchase.orderId, info.unlockAllPacks.title, info.unlockAllPacks.price);
            GSApp.Moneys += info.unlockAllPacks.amount;
            info.unlockAllPacks.IsBought = true;
            if (showMessage)
            {
                UI.instance.Message(string.Empty, Localizator.Get(LocalizatorStrings.ThxForPurchase), () =>
                {
                    if (UI.instance.unlockPanel.gameObject.activeSelf)
                    {
                        UI.instance.unlockPanel.Back();
                    }
                });
            }
            Messenger.Invoke("PurchaseSucceeded");
        }
    }
}
