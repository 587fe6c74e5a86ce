// Stand-in for the Google Play billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo): answers unpaid.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
    public string orderId;
    public string productId;
}

public class GoogleSkuInfo
{
    public string productId;
}

public static class GoogleIABManager
{
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

    internal static void QueryInventorySucceeded(List<GooglePurchase> purchases)
    {
        if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, new List<GoogleSkuInfo>());
    }

    internal static void PurchaseSucceeded(GooglePurchase p)
    {
        if (purchaseSucceededEvent != null) purchaseSucceededEvent(p);
    }

    internal static void PurchaseFailed(string error)
    {
        if (purchaseFailedEvent != null) purchaseFailedEvent(error);
    }

    internal static void ConsumePurchaseSucceeded(GooglePurchase p)
    {
        if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p);
    }
}

// Answers at once. Only TestMarkPaid makes a product paid; consuming removes it from the inventory.
public static class GoogleIAB
{
    static readonly HashSet<string> paid = new HashSet<string>();
    static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
    static int orders;

    // Test only: the player pays for sku. Its purchases succeed and the inventory holds it.
    public static void TestMarkPaid(string sku)
    {
        paid.Add(sku);
        Own(sku);
    }

    internal static void ResetState()
    {
        paid.Clear();
        owned.Clear();
        orders = 0;
    }

    static GooglePurchase Own(string sku)
    {
        GooglePurchase p = owned.Find(o => o.productId == sku);
        if (p == null)
        {
            p = new GooglePurchase { productId = sku, orderId = "order." + ++orders };
            owned.Add(p);
        }
        return p;
    }

    public static void init(string publicKey)
    {
        PluginLog.Add("GoogleIAB.init", publicKey);
    }

    public static void queryInventory(string[] skus)
    {
        PluginLog.Add("GoogleIAB.queryInventory", string.Join(",", skus));
        GoogleIABManager.QueryInventorySucceeded(owned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0));
    }

    public static void purchaseProduct(string sku, string developerPayload)
    {
        PluginLog.Add("GoogleIAB.purchaseProduct", sku, developerPayload);
        if (paid.Contains(sku))
            GoogleIABManager.PurchaseSucceeded(Own(sku));
        else
            GoogleIABManager.PurchaseFailed("Purchase of " + sku + " not paid");
    }

    public static void consumeProduct(string sku)
    {
        PluginLog.Add("GoogleIAB.consumeProduct", sku);
        GooglePurchase p = owned.Find(o => o.productId == sku);
        if (p != null)
        {
            owned.Remove(p);
            GoogleIABManager.ConsumePurchaseSucceeded(p);
        }
    }
}
