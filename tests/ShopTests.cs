/*
 * Exercises the main menu's shops through their panels. The constructor loads the menu and waits
 * past the start-up inventory query. Tests then click buttons by the panel method they call and
 * answer prompts with Yes. Purchases go through plugin calls recorded in PluginLog, and products
 * can be marked paid, so both the request sent and the result are checked. Coins, owned items, the
 * worn outfit and the bike are read back from GSApp after each step. Dispose fails the test if the
 * engine recorded any exception.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shops of the main scene: packs (J7), coins (J8), rider parts (J9), bikes and paints (J10).
/// </summary>
public class ShopTests : GameTest
{
    static UI ui { get { return UI.instance; } }
    /// <summary>
    /// The rider is looked up by object name on every use.
    /// </summary>
    static GSCharacter rider { get { return GameObject.Find("Rider").GetComponent<GSCharacter>(); } }

    // The saved bike and outfit that GSApp caches, and the pending purchase, are read again from the install.
    public ShopTests()
    {
        Scenes.Register();
        Engine.LoadScene("MainMenu");
        Seconds(1.2f); // past the first-start inventory query
    }

    public override void Dispose()
    {
        Assert.Empty(Engine.Exceptions);
        base.Dispose();
    }

    static void Click(Component c, string button = null)
    {
        // A panel method's button is the UIButtonMessage calling it (its name may be the field's).
        (button == null ? c : c.GetComponentsInChildren<UIButtonMessage>().First(m => m.functionName == button)).SendMessage("OnClick");
        Frames(2);
    }

    static T[] Views<T>(UIGrid grid) where T : Component { return grid.GetComponentsInChildren<T>(); }

    static UIRiderPartView[] Group(string group)
    {
        // The group tab is found by child name under the customize panel; the grid then holds that
        // group's part views.
        Click(ui.customize.transform.Find(group));
        return Views<UIRiderPartView>(ui.customize.grid);
    }

    static void Yes() { ui.quest.Yes(); Frames(2); }

    [Fact]
    public void PackPurchaseFailsUnpaidAndGrantsAPaidPackOnce()
    {
        var hills = ProductInfo.Instance.packages[0];
        var unlock = ui.unlockPanel;
        ui.ShowPanel(ui.menu);
        // The third level of the first pack opens the unlock panel with the single-level offer.
        ui.CheckLevel(hills.levels[2]);
        Assert.True(unlock.unlockOne.activeSelf);
        Assert.Equal("Unlock for $1.99", unlock.labelDesc.text);
        Click(unlock, "ShowSpecialOffer");
        Assert.True(unlock.unlockAll.activeSelf);
        Assert.StartsWith("- All 8 levels", unlock.labelGoods.text);
        Assert.DoesNotContain(unlock.GetComponentsInChildren<UIButtonMessage>(true), m => m.functionName == "InAppComplete");
        // Buying an unpaid product fails: the state reads Error and a failure message appears. Ok
        // returns to the menu, and ads stay on.
        Click(unlock, "BuyAll");
        Assert.Equal("Error", unlock.labelState.text);
        Assert.Equal(Localizator.Get(LocalizatorStrings.PurchaseFailMessage), ui.message.text.text);
        Click(ui.message, "Ok");
        Assert.True(ui.menu.gameObject.activeSelf);
        Assert.True(ProductInfo.Instance.IsShowAd);

        AdMob.ShowBanner();
        Assert.True(AdMobAndroid.BannerVisible);
        // Both the pack and the 1000-coin product are marked as paid before buying again.
        GoogleIAB.TestMarkPaid(hills.unlock.androidID);
        GoogleIAB.TestMarkPaid("com.example.biketrial.coins1000");
        ui.CheckLevel(hills.levels[2]);
        // Buying one level unlocks the whole pack, including the fourth level. The wallet holds
        // 2000, ads are off and the banner is hidden.
        Click(unlock, "BuyOne");
        Assert.Equal("Done!", unlock.labelState.text);
        Assert.True(hills.IsBought && hills.levels[3].IsBought);
        Assert.Equal(2000, GSApp.Moneys);
        Assert.False(ProductInfo.Instance.IsShowAd);
        Assert.False(AdMobAndroid.BannerVisible);

        // Restore finds the pack (no second grant) and the coins bought but never consumed (granted once).
        GSInappAndroid.RestorePurchases();
        Assert.Contains(PluginLog.Calls, c => c.StartsWith("GoogleIAB.queryInventory(com.example.biketrial.unlock_hills,"));
        Assert.True(hills.IsBought);
        // 3000 is the 2000 already held plus the unconsumed 1000 coins; the pack itself grants
        // nothing the second time.
        Assert.Equal(3000, GSApp.Moneys);
        Assert.Equal(Localizator.Get(LocalizatorStrings.ThxForPurchase), ui.message.text.text);
    }

    [Fact]
    public void CoinShopBuysUnpaidAndEarnsForFreeOrFallsBackToTheOfferWall()
    {
        ui.GetMoreCoins();
        Frames(2);
        var views = Views<UIInappView>(ui.inapp.grid);
        Assert.Equal(new[] { "Coins\n1,000", "Coins\n5,000", "Coins\n20,000" }, views.Select(v => v.title.text));
        // The unpaid 20,000-coin purchase is requested, fails and leaves the wallet at 0.
        Click(views[2], "Buy");
        Yes();
        Assert.Contains("GoogleIAB.purchaseProduct(com.example.biketrial.coins20000, magic)", PluginLog.Calls);
        Assert.Equal(Localizator.Get(LocalizatorStrings.PurchaseFailMessage), ui.message.text.text);
        Click(ui.message, "Ok");
        Assert.Equal(0, GSApp.Moneys);

        var free = ui.inapp.freeShop;
        Click(ui.inapp, "EarnForFree");
        Assert.True(free.gameObject.activeSelf);
        // Connect, rate and subscribe are offered; invite and like are hidden.
        Assert.True(free.facebookConnect.activeSelf && free.facebookRate.activeSelf && free.subscribeYoutube.activeSelf);
        Assert.False(free.facebookInviteFriend.activeSelf || free.facebookLike.activeSelf);
        var links = Views<UILinkItem>(free.grid);
        Assert.Equal(2, links.Length);
        // Two clicks on the first link leave 100 coins in total.
        Click(links[0]);
        Click(links[0]);
        Assert.Equal(100, GSApp.Moneys);
        Assert.Contains(PluginLog.Calls, c => c.Contains("ClickFreeShopButton"));
        // Setting HasEverRated hides the rate entry within 0.2 s and leaves a single link.
        GSApp.HasEverRated = true;
        Seconds(0.2f);
        Assert.False(free.facebookRate.activeSelf);
        Assert.Single(Views<UILinkItem>(free.grid));

        // With all of these set, EarnForFree opens the offer wall instead, and the coin shop stays
        // open.
        GSApp.HasEverLoggedInFb = GSApp.HasEverSubscribedYoutube = true;
        GSApp.ClickGame(ProductInfo.Instance.links[1]);
        Click(free, "Back");
        Click(ui.inapp, "EarnForFree");
        Assert.Contains("TapJoyHandler.startOfferWall()", PluginLog.Calls);
        Assert.True(ui.inapp.gameObject.activeSelf);
    }

    [Fact]
    public void RiderShopTriesOnBuysAndRestoresTheSavedOutfit()
    {
        GSApp.Moneys = 600;
        ui.ShowCustomization();
        var c = ui.customize;
        var heads = Views<UIRiderPartView>(c.grid);
        Assert.Equal(new[] { "Head_1", "Head_2" }, heads.Select(v => v.item.name));
        // Only the second head is locked. Clicking it shows its unlock conditions instead of
        // trying it on.
        Assert.True(heads[1].Locked.gameObject.activeSelf && !heads[0].Locked.gameObject.activeSelf);
        Click(heads[1]);
        Assert.Equal("To unlock:\nPlay for 60 minutes\nWin 3 duels", ui.message.text.text);
        Click(ui.message, "Ok");

        var helmets = Group("Helmet");
        Assert.True(helmets[0].current.gameObject.activeSelf);
        // Trying on the second helmet puts it on the rider at once and shows its 300 price before
        // anything is paid.
        Click(helmets[1]);
        Assert.Contains("Helmet_2", rider.config);
        Assert.Equal("$300", c.price.text);

        Click(Group("Body")[1]);
        Yes(); // buy the lock off for 500
        // 600 − 500 = 100.
        Assert.Equal(100, GSApp.Moneys);
        Click(Group("Body")[1]);
        Assert.Equal("$500", c.price.text); // only the unowned parts: helmet 300, jacket 200
        // With 100 coins against 500, Apply opens the coin shop and the rider returns to the
        // default outfit. The parts are compared sorted, so order does not matter.
        Click(c, "Apply");
        Assert.True(ui.inapp.gameObject.activeSelf);
        Assert.Equal(GSApp._defaultCharacterSet.Split('|').OrderBy(s => s), rider.config.Split('|').OrderBy(s => s));

        GSApp.Moneys = 1000;
        ui.ShowCustomization();
        Click(Group("Body")[1]);
        Click(Group("Helmet")[1]);
        Click(c, "Apply");
        // With 1000 coins, Apply pays the 500 in parts, leaves 500, saves the helmet in
        // GSApp.Character and returns to the menu.
        Assert.Equal(500, GSApp.Moneys);
        Assert.Contains("Helmet_2", GSApp.Character);
        Assert.True(ui.menu.gameObject.activeSelf);

        ui.ShowCustomization();
        // The first helmet is already owned, so the price is empty and Apply stays available. Back
        // keeps the saved outfit with Helmet_2.
        Click(Group("Helmet")[0]);
        Assert.Equal("", c.price.text);
        Assert.True(c.apply.gameObject.activeSelf);
        Click(c, "Back");
        Assert.Contains("Helmet_2", rider.config);
    }

    [Fact]
    public void PartCardBuysSellsAndWears()
    {
        GSApp.Moneys = 1000;
        ui.ShowCustomization();
        var card = ui.customize.GetComponentsInChildren<UIItemView>().Single(v => v.item.name == "Helmet_2");
        Assert.Equal("300", card.price.text);
        Click(card, "Buy");
        Assert.Equal(700, GSApp.Moneys);
        // Once bought, the label shows the sell price of 150, half of 300. Selling pays it back:
        // 700 + 150 = 850.
        Assert.Equal("150", card.price.text);
        Assert.True(card.sell.gameObject.activeSelf);
        Click(card, "Sell");
        Yes();
        Assert.Equal(850, GSApp.Moneys);
        Assert.False(card.item.IsBought);
        // Wearing puts the part on the rider even though it is no longer owned.
        Click(card, "Wear");
        Assert.Contains("Helmet_2", rider.config);
        GSApp.Moneys = 300;
        // With exactly 300 the purchase goes through and leaves 0.
        Click(card, "Buy");
        Assert.Equal(0, GSApp.Moneys);
    }

    [Fact]
    public void WearingAPartPlaysTheClipOfItsGroup()
    {
        var animation = rider.gameObject.AddComponent<Animation>();
        // Three clips of 3 s each; idle is the rider's only idle clip.
        foreach (var clip in new[] { "pants", "boots", "idle" }) animation.AddClip(new AnimationClip { name = clip, length = 3 }, clip);
        rider.idles = new[] { "idle" };
        // A leg part is expected to start the pants clip, not boots.
        rider.AddPart(GSRiderPart.LoadParts(GSRiderPart.Group.Leg)[0]);
        Frames(2);
        Assert.True(animation.IsPlaying("pants"));
        Assert.False(animation.IsPlaying("boots"));
        // The only idle clip starts again while it still plays; the step must not spin for ever.
        Assert.True(System.Threading.Tasks.Task.Run(() => Seconds(6)).Wait(10000));
        Assert.True(animation.IsPlaying("idle"));
    }

    [Fact]
    public void BikeShopSellsBikesAndPaintsAndRepaintsTheMenuBike()
    {
        GSApp.Moneys = 700;
        ui.ShowBikeCustomization();
        var b = ui.bikeCustomize;
        var bikes = Views<UIBikeView>(b.BikeGrid);
        Assert.Equal(new[] { "Bike1", "Bike2" }, bikes.Select(v => v.item.name));
        Assert.Equal(new[] { Color.yellow, Color.white }, bikes.Select(v => v.background.color));
        var paints = Views<UIBikePaintCustomizeView>(b.BikePaintGrid);
        Assert.Equal(new[] { "Bike1_Default", "Bike1_Gold", "Bike1_Blue" }, paints.Select(v => v.BikePaint.name));
        // The gold paint is locked and the blue one is not.
        Assert.True(paints[1].Locked.gameObject.activeSelf && !paints[2].Locked.gameObject.activeSelf);

        Click(paints[1]);
        Yes(); // buy the lock off for 300
        // 700 − 300 = 400.
        Assert.Equal(400, GSApp.Moneys);
        paints = Views<UIBikePaintCustomizeView>(b.BikePaintGrid);
        Click(paints[1]);
        Click(paints[2]);
        // The blue paint is priced at 250 and is already on the menu bike before Apply. Apply pays
        // for it, 400 − 250 = 150, and saves it as GSApp.Bike.
        Assert.Equal("$250", b.price.text);
        Assert.Equal("Bike1_Blue", MenuBikePaint());
        Click(b, "Apply");
        Assert.Equal(150, GSApp.Moneys);
        Assert.Equal("Bike1_Blue", GSApp.Bike);
        Assert.Equal("Bike1_Blue", MenuBikePaint());

        ui.ShowBikeCustomization();
        // The second bike offers only its default paint, which the menu bike shows at once.
        Click(Views<UIBikeView>(b.BikeGrid)[1]);
        Assert.Equal(new[] { "Bike2_Default" }, Views<UIBikePaintCustomizeView>(b.BikePaintGrid).Select(v => v.BikePaint.name));
        Assert.Equal("Bike2_Default", MenuBikePaint());
        Click(b, "Apply");
        // Without enough coins, Apply asks about getting more. Yes opens the coin shop, and the
        // saved bike stays Bike1_Blue.
        Assert.Equal(Localizator.Get(LocalizatorStrings.BikeMoreCoins), ui.quest.text.text);
        Yes();
        Assert.True(ui.inapp.gameObject.activeSelf);
        Assert.Equal("Bike1_Blue", GSApp.Bike);
        Assert.Equal("Bike2_Default", GSBikePaint.GetDefautlPaintNameForBike(GSApp.GetBikeSource("Bike2")));
    }

    static string MenuBikePaint()
    {
        // Two frames let the lift bike be repainted. Single throws if the lift holds more than one
        // painter.
        Frames(2);
        return GameObject.Find("Lift").GetComponentsInChildren<GSBikePainter>().Single().PartsToPaint[0].material.name;
    }

    [Fact]
    public void UnlockConditionsJoinByAndOrAndCanBeBoughtOff()
    {
        var a = new GSUnlock { id = "a", conditions = new[] { new GSUnlockCondition { type = GSUnlockConditionTypes.ByPlayingTime, value = 1 }, new GSUnlockCondition { type = GSUnlockConditionTypes.ByScores, value = 50 } } };
        var or = new GSUnlock { id = "or", conditions = a.conditions, conditionOperator = GSConditionOperators.OR };
        // An unlock with no conditions is open.
        Assert.True(new GSUnlock().IsUnlocked);
        Assert.False(a.IsUnlocked || or.IsUnlocked);
        // Best points of 50 meet the score condition. That is enough for OR but not for the
        // default join, which also needs the playing-time condition.
        PlayerPrefs.SetInt("Level1_1BestPoints", 50);
        Assert.True(or.IsUnlocked);
        Assert.False(a.IsUnlocked);
        // Adding 60 to playing time meets the time condition, so the default join opens too.
        GSApp.PlayingTimeIncrease(60);
        Assert.True(a.IsUnlocked);
        var duels = new GSUnlock { id = "d", conditions = new[] { new GSUnlockCondition { type = GSUnlockConditionTypes.ByDuelsWon, value = 2 } } };
        Assert.Equal("To unlock:\nWin 2 duels", duels.GetDescription());
        // Buying the lock off opens it although no duels have been won.
        duels.IsBought = true;
        Assert.True(duels.IsUnlocked);
    }
}
