/*
 * Exercises the weapon shop, hats, packages, coin shop, item counters, daily reward, achievements
 * and ads. It builds each screen's hierarchy with Kit helpers and drives it with Host frames and
 * timed runs. Builders such as Shop, WeaponCard, HatRows, PackageCard and Counter create child
 * names and paths ("Locked/Buy/Cost", "Info/Delay/Value", "Content/Sale") that are read back after
 * a frame, so those names must match what the components fill in. Objects made with a false third
 * argument get their fields and children set first and are switched on with SetActive(true) last,
 * so Unity's activation-time code sees the finished setup.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ShopTests
{
    /// <summary>
    /// xUnit builds a new ShopTests for every test, so Kit.Reset runs once before each test.
    /// </summary>
    public ShopTests() { Kit.Reset(); }

    /// <summary>
    /// Billing handler whose Purchase calls back with true at once, whatever the amount. It is
    /// installed through PurchaseInappHandler.mInstance so that package buys complete as paid.
    /// </summary>
    class PaidBilling : PurchaseInappHandler
    {
        public override void Purchase(Action<bool> callback, float amount) { callback(true); }
    }

    /// <summary>
    /// With a null path this reads activeSelf of the component's own object, otherwise of the child
    /// at path. Transform.Find returns null for an unknown path, so a misspelt path throws here
    /// instead of reporting false.
    /// </summary>
    static bool On(Component c, string path = null) { return (path == null ? c.transform : c.transform.Find(path)).gameObject.activeSelf; }
    /// <summary>
    /// The child must exist and carry a Text component, or this throws.
    /// </summary>
    static string Txt(Component c, string path) { return c.transform.Find(path).GetComponent<Text>().text; }

    /// <summary>
    /// The coin label counts through TextValueCountTo, and the ScrollRect's content transform comes
    /// back through content, where item cards are parented.
    /// </summary>
    static ShopCoinController Shop(out Transform content)
    {
        var shop = Kit.Add<ShopCoinController>("Shop", Kit.Canvas().transform);
        shop.coinLabel = Kit.Label("Coins", shop.transform, "0");
        shop.coinLabel.gameObject.AddComponent<TextValueCountTo>();
        var scroll = Kit.Add<ScrollRect>("Scroll", shop.transform);
        content = scroll.content = Kit.Go("Content", scroll.transform).GetComponent<RectTransform>();
        return shop;
    }

    /// <summary>
    /// Locked holds the Buy button with its Cost label, Enabled holds ActiveMark and ActiveButton,
    /// and Info holds Damage (an Image fill under Value), Delay and Power labels. WeaponID is set
    /// while the object is still off, so the controller has its id when it is switched on.
    /// </summary>
    static WeaponItemController WeaponCard(Transform parent, int id)
    {
        var go = Kit.Go("Weapon " + id, parent, false);
        Kit.Label("Name", go.transform);
        var locked = Kit.Go("Locked", go.transform).transform;
        var enabled = Kit.Go("Enabled", go.transform).transform;
        foreach (var view in new[] { locked, enabled }) Kit.Add<Image>("Image", view);
        Kit.Label("Cost", Kit.Go("Buy", locked).transform);
        foreach (var name in new[] { "ActiveMark", "ActiveButton" }) Kit.Go(name, enabled);
        var info = Kit.Go("Info", go.transform).transform;
        Kit.Add<Image>("Image", Kit.Go("Value", Kit.Go("Damage", info).transform).transform);
        foreach (var name in new[] { "Delay", "Power" }) Kit.Label("Value", Kit.Go(name, info).transform);
        go.AddComponent<WeaponItemController>().WeaponID = id;
        go.SetActive(true);
        return go.GetComponent<WeaponItemController>();
    }

    [Fact]
    public void BuyingAWeaponWithCoinsOwnsEquipsAndKeepsIt()
    {
        // 7000 coins cover Tenis (id 3), whose cost reads 6000, so 1000 should remain after the
        // buy.
        GamePref.addCoin(7000);
        var shop = Shop(out var content);
        var archer = WeaponCard(content, 0);
        var tenis = WeaponCard(content, 3);
        // One frame lets the cards and the coin label fill themselves from saved state.
        Host.Frame();
        // The cost text carries three trailing spaces, and the comparison includes them.
        Assert.Equal(new[] { "7000", "Tenis", "6000   ", "0.12s", "x2 <color=#73d0de>Damage</color>" },
            new[] { shop.coinLabel.text, Txt(tenis, "Name"), Txt(tenis, "Locked/Buy/Cost"), Txt(tenis, "Info/Delay/Value"), Txt(tenis, "Info/Power/Value") });
        // Damage is shown as an Image fill (0.2 for Tenis), not as text.
        Assert.Equal(0.2f, tenis.transform.Find("Info/Damage/Value/Image").GetComponent<Image>().fillAmount);
        Assert.True(On(tenis, "Locked") && !On(tenis, "Enabled") && On(archer, "Enabled/ActiveMark"));

        // Buying spends 7000 − 6000 = 1000, unlocks and equips Tenis and sets changedWeapon on the
        // shop. Archer loses its ActiveMark and shows an ActiveButton instead.
        tenis.buyButtonClicked();
        Assert.True(GamePref.getCoin() == 1000 && shop.coinLabel.text == "1000" && shop.changedWeapon);
        Assert.True(!On(tenis, "Locked") && On(tenis, "Enabled/ActiveMark") && !On(tenis, "Enabled/ActiveButton"));
        Assert.True(!On(archer, "Enabled/ActiveMark") && On(archer, "Enabled/ActiveButton"));

        // Object.Destroy takes effect at the end of the frame, hence Host.Frame before rebuilding.
        // A fresh card for id 3 must come up owned and equipped, so both facts are read from saved
        // state, not from the old card objects.
        Object.Destroy(shop.transform.root.gameObject);
        Host.Frame();
        Shop(out content);
        var reopened = WeaponCard(content, 3);
        Assert.True(On(reopened, "Enabled/ActiveMark") && !On(reopened, "Locked"));
    }

    [Fact]
    public void TooFewCoinsShakeTheLabelTheExactPriceBuysAndEquipIsFree()
    {
        // 5999 is one coin short of the 6000 price, so the buy must change neither the coins nor
        // the lock.
        GamePref.addCoin(5999);
        var shop = Shop(out var content);
        var archer = WeaponCard(content, 0);
        var tenis = WeaponCard(content, 3);
        Host.Frame();
        tenis.buyButtonClicked();
        Assert.True(GamePref.getCoin() == 5999 && On(tenis, "Locked"));
        // A failed buy puts an iTween (the shake) on the coin label, and the tween is gone after
        // 0.6 s of run time.
        Assert.NotNull(shop.coinLabel.GetComponent<iTween>());
        Host.Run(0.6f);
        Assert.True(shop.coinLabel.GetComponent<iTween>() == null);

        // The missing coin makes the price exactly affordable, so the buy leaves 0.
        GamePref.addCoin(1);
        tenis.buyButtonClicked();
        Assert.True(GamePref.getCoin() == 0 && On(tenis, "Enabled/ActiveMark"));
        // Switching back to Archer (ID 0) costs nothing: coins stay at 0 and Tenis shows its
        // ActiveButton again.
        archer.activeButtonClicked();
        Assert.Equal(0, WeaponPref.getCurrentActiveWeapon().ID);
        Assert.True(On(archer, "Enabled/ActiveMark") && On(tenis, "Enabled/ActiveButton") && GamePref.getCoin() == 0);
    }

    /// <summary>
    /// Builds one row per entry of ShopArmorList.armors, in order, so rows[i] matches armors[i] and
    /// the index Hat() returns. Every field is assigned before SetActive(true). The countdown
    /// component sits on a Text inside infoGroup, which TimeLeft reads.
    /// </summary>
    static ShopArmorItemController[] HatRows(Transform content)
    {
        return ShopArmorList.armors.Select(_ =>
        {
            var go = Kit.Go("Hat", content, false);
            var row = go.AddComponent<ShopArmorItemController>();
            row.title = Kit.Label("Title", go.transform);
            row.image = Kit.Add<Image>("Image", go.transform);
            row.price = Kit.Label("Price", go.transform);
            row.infoGroup = Kit.Go("Info", go.transform).transform;
            row.expiryTime = Kit.Label("Expiry", row.infoGroup);
            row.healthPercentage = Kit.Label("Health", row.infoGroup);
            row.countdownPrefab = Kit.Label("Countdown", row.infoGroup).gameObject.AddComponent<CountdownController>();
            row.buyButton = Kit.Go("Buy", go.transform).transform;
            row.equipButton = Kit.Go("Equip", go.transform).transform;
            go.SetActive(true);
            return row;
        }).ToArray();
    }

    /// <summary>
    /// Array.IndexOf gives −1 if the current armor is not in the list.
    /// </summary>
    static int Hat() { return Array.IndexOf(ShopArmorList.armors, ShopArmorList.getCurrentArmor()); }
    static string TimeLeft(ShopArmorItemController row) { return row.infoGroup.GetComponentInChildren<CountdownController>().GetComponent<Text>().text; }

    [Fact]
    public void BuyingAHatEquipsItAndShowsItsTimeLeft()
    {
        // 6000 coins buy Santa (row 1, price 5000), leaving 1000.
        GamePref.addCoin(6000);
        var shop = Shop(out var content);
        var rows = HatRows(content);
        Host.Frame();
        Assert.Equal(new[] { "Santa", "5000   ", "36 hours", "+10%" }, new[] { rows[1].title.text, rows[1].price.text, rows[1].expiryTime.text, rows[1].healthPercentage.text });
        Assert.NotNull(rows[1].image.sprite);
        // Row 0 shows no info, no buy and no equip button. After Santa is bought, row 0 gains an
        // equip button instead.
        Assert.True(!On(rows[0].infoGroup) && On(rows[1].buyButton) && !On(rows[0].buyButton) && !On(rows[0].equipButton));

        // Buying equips Santa at once, so both its buy and its equip buttons hide.
        rows[1].buy();
        Host.Frame();
        Assert.True(GamePref.getCoin() == 1000 && shop.coinLabel.text == "1000" && shop.changedWeapon);
        Assert.Equal(1, Hat());
        Assert.True(!On(rows[1].buyButton) && !On(rows[1].equipButton) && On(rows[0].equipButton));
        // Santa lasts 36 hours, and 36 × 60 = 2160, the first field of the countdown.
        Assert.Equal("2160:00", TimeLeft(rows[1]));

        // Equipping swaps the worn hat back without cost, and the equip buttons swap with it.
        rows[0].equip();
        Assert.Equal(0, Hat());
        Assert.True(On(rows[1].equipButton) && !On(rows[0].equipButton));
    }

    [Fact]
    public void AnExpiredHatFallsBackToTheDearestHatStillOwned()
    {
        // Hat timestamps are stored as millisecond strings under per-hat keys, and now is in the
        // same unit. With these offsets, Witch (row 3) is one second from running out, which is
        // the 0:01 countdown below.
        long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        PlayerPrefs.SetString("santapref", now + "");
        PlayerPrefs.SetString("xcappref", now - 3600000 + "");
        PlayerPrefs.SetString("witchpref", now - 129599000 + "");
        ShopArmorList.setCurrentArmor(3);
        var shop = Shop(out var content);
        var rows = HatRows(content);
        Host.Frame();
        Assert.Equal(3, Hat());
        Assert.Equal("0:01", TimeLeft(rows[3]));

        // Moving Witch's stamp further back lets it run out. After 1.1 s the Witch row offers Buy
        // again and the worn hat drops to XCap (row 2), whose equip button hides because it is now
        // worn, while Santa's shows.
        PlayerPrefs.SetString("witchpref", now - 200000000 + "");
        Host.Run(1.1f);
        Assert.True(On(rows[3].buyButton) && Hat() == 2);
        Assert.True(!On(rows[2].equipButton) && On(rows[1].equipButton));

        // Hat() resolves the stamps on each call, without a frame. Once XCap runs out, Santa (1)
        // is worn. A Santa stamp ahead of now no longer counts as owned, which leaves hat 0, and a
        // current index of 9 also resolves to 0.
        PlayerPrefs.SetString("xcappref", now - 200000000 + "");
        Assert.Equal(1, Hat());
        PlayerPrefs.SetString("santapref", now + 100000 + "");
        Assert.Equal(0, Hat());
        ShopArmorList.setCurrentArmor(9);
        Assert.Equal(0, Hat());

        // With no coins, buying Witch fails: coins stay 0, the label shakes and Buy stays shown.
        rows[3].buy();
        Assert.True(GamePref.getCoin() == 0 && shop.coinLabel.GetComponent<iTween>() != null && On(rows[3].buyButton));
    }

    /// <summary>
    /// Builds a package card with Title, Content/Image and Content/Sale. Its Buy label carries
    /// ButtonLurchController and receives clicks through ClickBuy.
    /// </summary>
    static ShopItemPackageController PackageCard(Transform parent, int id)
    {
        var go = Kit.Go("Package " + id, parent, false);
        Kit.Label("Title", go.transform);
        var content = Kit.Go("Content", go.transform).transform;
        Kit.Add<Image>("Image", content);
        Kit.Label("Sale", content);
        Kit.Label("Buy", go.transform).gameObject.AddComponent<ButtonLurchController>();
        go.AddComponent<ShopItemPackageController>().packageID = id;
        go.SetActive(true);
        return go.GetComponent<ShopItemPackageController>();
    }

    /// <summary>
    /// Sends OnMouseUpAsButton, the message Unity sends for a click released on a collider, to the
    /// card's Buy child.
    /// </summary>
    static void ClickBuy(Component card) { card.transform.Find("Buy").gameObject.SendMessage("OnMouseUpAsButton"); }

    /// <summary>
    /// The type string picks which item count the counter shows. PriceLayout is shown when the
    /// count is zero, and Number when it is not.
    /// </summary>
    static Transform Counter(Transform parent, string type)
    {
        var go = Kit.Go(type, parent, false);
        Kit.Go("PriceLayout", go.transform);
        Kit.Label("Number", go.transform);
        go.AddComponent<ItemNumberCountController>().type = type;
        go.SetActive(true);
        return go.transform;
    }

    [Fact]
    public void PackageCardShowsItsOfferAndAnUnpaidBuyGrantsNothing()
    {
        var card = PackageCard(Kit.Canvas().transform, 0);
        var combo = PackageCard(card.transform.parent, 5);
        Host.Frame();
        Assert.Equal(new[] { "Weapon Package 1", "Item Package 1" }, new[] { Txt(card, "Title"), Txt(combo, "Title") });
        Assert.NotNull(card.transform.Find("Content/Image").GetComponent<Image>().sprite);
        Assert.True(On(card, "Content/Sale"));
        // Package 0 shows a 50% sale and 4.99 $, and package 5 shows 9.99 $. Prices are written
        // with a trailing " $".
        Assert.Equal(new[] { "50%", "4.99 $", "9.99 $" }, new[] { Txt(card, "Content/Sale"), Txt(card, "Buy"), Txt(combo, "Buy") });

        ClickBuy(card);
        ClickBuy(combo);
        Assert.False(WeaponPref.weapons[3].isTakeOwn() || WeaponPref.weapons[4].isTakeOwn() || GamePref.getCoin() > 0 || ItemPref.getHealthItem() > 0);
        Assert.True(On(card) && On(combo));
    }

    [Fact]
    public void PaidPackagesGrantTheirContentsAndEmptyCardsHide()
    {
        // With PaidBilling installed, every Buy click succeeds at once.
        PurchaseInappHandler.mInstance = new PaidBilling();
        var shop = Shop(out var content);
        var cards = new[] { 2, 3, 5 }.Select(id => PackageCard(content, id)).ToArray();
        var counter = Counter(content, "health");
        int bought = 0;
        foreach (var c in cards) c.onBought.AddListener(() => bought++);
        Host.Frame();

        // Package 2 grants weapons 7, 8 and 9. Once its weapons are owned, its card hides while
        // package 3's stays.
        ClickBuy(cards[0]);
        Assert.True(new[] { 7, 8, 9 }.All(i => WeaponPref.weapons[i].isTakeOwn()));
        Assert.True(!On(cards[0]) && On(cards[1]));
        ClickBuy(cards[1]);
        Assert.True(WeaponPref.weapons[1].isTakeOwn() && !On(cards[1]));

        // Package 5 grants 4000 coins, 10 health and 15 super damage, and its card stays shown.
        // onBought fired once per card, 3 in all. The health counter updates at once, but the coin
        // label needs 0.7 s of run time to count up to 4000.
        ClickBuy(cards[2]);
        Assert.True(GamePref.getCoin() == 4000 && ItemPref.getHealthItem() == 10 && ItemPref.getSuperDamageItem() == 15);
        Assert.Equal("10", Txt(counter, "Number"));
        Assert.True(On(cards[2]) && bought == 3);
        Host.Run(0.7f);
        Assert.Equal("4000", shop.coinLabel.text);
    }

    [Fact]
    public void ServerPricesAndSalesRefreshTheCards()
    {
        var card = PackageCard(Kit.Canvas().transform, 6);
        Host.Frame();
        // Server prices are indexed by package id, so the 3.49 at index 6 reaches card 6.
        GlobalCoinFunction.returnfloatValue(new[] { 1f, 1, 1, 1, 1, 1, 3.49f, 1, 1 });
        Assert.Equal("3.49 $", Txt(card, "Buy"));
        // Sale values 0 and 100 both hide the sale label; only 30 shows it, as "30%".
        foreach (var sale in new[] { 0, 100, 30 })
        {
            GlobalFunction.percentSaleValue(new[] { 9, 9, 9, 9, 9, 9, sale, 9, 9 });
            Assert.Equal(sale == 30, On(card, "Content/Sale"));
        }
        Assert.Equal("30%", Txt(card, "Content/Sale"));
    }

    [Fact]
    public void WeaponsPackageIsAvailableWhileAListedWeaponIsUnowned()
    {
        var pack = ScriptableObject.CreateInstance<WeaponsPackage>();
        pack.weaponNames = new[] { "tenis", "Spear" };
        // With tenis owned the pack stays available because Spear is not owned. buyPackage then
        // grants Spear (weapon 4), and the pack is no longer available.
        Assert.True(pack.isAvailableToBuy());
        WeaponPref.weapons[3].buy(true);
        Assert.True(pack.isAvailableToBuy());
        pack.buyPackage();
        Assert.True(WeaponPref.weapons[4].isTakeOwn() && !pack.isAvailableToBuy());

        pack.weaponNames = new[] { "Nope", "Knife" };
        Assert.False(pack.isAvailableToBuy());
        pack.weaponNames = new[] { "Knife", "Nope" };
        Assert.True(pack.isAvailableToBuy());
        pack.buyPackage();
        Assert.True(WeaponPref.weapons[2].isTakeOwn() && !pack.isAvailableToBuy());
    }

    [Fact]
    public void CoinShopKeepsTheServerPricesOverTheDefaultsAndDoublesCoinsBeforeAFirstBuy()
    {
        // With the ShopCoinFirstBuy_1 flag set, pack 1 shows its plain 4000 coins, while pack 0
        // shows its 3000 doubled to 6000.
        new GameBooleanPreference("ShopCoinFirstBuy_1").setValue(true);
        var shop = Kit.Add<ShopCoinPriceUpdate>("Coin Shop", Kit.Canvas().transform);
        shop.items = Kit.Go("Items", shop.transform).transform;
        for (int i = 0; i < 2; i++)
        {
            var preview = Kit.Go("Preview", Kit.Go("Pack " + i, shop.items).transform).transform;
            Kit.Label("NumberOfCoin", preview);
            Kit.Label("Cost", preview);
        }
        Host.Frame();
        // Before any server reply the defaults hold eight packs, from 3500 coins at 0.99 up to
        // 210000.
        var defaults = ShopCoinPref.getCoinsInformation().items;
        Assert.True(defaults.Length == 8 && defaults[0].coin == 3500 && defaults[0].price == "0.99" && defaults[7].coin == 210000);
        // Server data replaces the defaults both in the labels and in ShopCoinPref. Pack i gets
        // 3000 + 1000·i coins at "i.49", so pack 1 costs 1.49 $.
        GlobalCoinFunction.returnshopcoinValue(new GlobalCoinFunction.ShopCoinInformation
        {
            items = Enumerable.Range(0, 8).Select(i => new GlobalCoinFunction.ShopCoinItem { coin = 3000 + 1000 * i, price = i + ".49" }).ToArray()
        });
        Assert.Equal(new[] { "6000", "4000", "1.49 $" }, new[] { Txt(shop.items.GetChild(0), "Preview/NumberOfCoin"), Txt(shop.items.GetChild(1), "Preview/NumberOfCoin"), Txt(shop.items.GetChild(1), "Preview/Cost") });
        Assert.Equal(4000, ShopCoinPref.getCoinsInformation().items[1].coin);
    }

    [Fact]
    public void ItemCountersShowTheCountWhenOwnedAndThePriceWhenNone()
    {
        // With one shield owned, its counter shows the number 1 and hides the price. Health and
        // gold are at zero, so they show the price and hide the number, whose text still reads 0.
        ItemPref.addShieldItem(1);
        var canvas = Kit.Canvas().transform;
        var counters = new[] { "Shield", "HEALTH", "gold" }.Select(type => Counter(canvas, type)).ToArray();
        Host.Frame();
        Assert.True(On(counters[0], "Number") && !On(counters[0], "PriceLayout") && Txt(counters[0], "Number") == "1");
        Assert.True(!On(counters[1], "Number") && On(counters[1], "PriceLayout") && !On(counters[2], "Number") && On(counters[2], "PriceLayout"));
        Assert.Equal("0", Txt(counters[2], "Number"));

        // Counters read the count when enabled, so toggling the HEALTH counter after adding 2
        // health switches it to the number view showing 2. The upper-case type still matches the
        // health count.
        ItemPref.addHealthItem(2);
        counters[1].gameObject.SetActive(false);
        counters[1].gameObject.SetActive(true);
        Assert.True(On(counters[1], "Number") && !On(counters[1], "PriceLayout") && Txt(counters[1], "Number") == "2");
    }

    /// <summary>
    /// Registers "Daily Reward" as a resource holding a controller, its popup and seven day items,
    /// each with a DayText and a Tick. checkDailyReward later puts the popup under the same canvas
    /// as the returned coin label.
    /// </summary>
    static Text DailyRewardScene()
    {
        var daily = new GameObject("Daily Reward");
        Host.AddResource("Daily Reward", daily);
        daily.AddComponent<RectTransform>();
        var controller = daily.AddComponent<DailyRewardController>();
        controller.popup = daily.AddComponent<Popup>();
        controller.items = Enumerable.Range(1, 7).Select(i =>
        {
            var item = Kit.Add<DailyRewardItemController>("Day " + i, daily.transform);
            item.dayText = Kit.Label("DayText", item.transform, "Day " + i).transform;
            item.tick = Kit.Go("Tick", item.transform).transform;
            return item;
        }).ToArray();
        return CoinLabel();
    }

    /// <summary>
    /// The label starts at "0" and counts up through TextValueCountTo to the amount CoinController
    /// gives it.
    /// </summary>
    static Text CoinLabel()
    {
        var coins = Kit.Label("Coins", Kit.Canvas().transform, "0");
        coins.gameObject.AddComponent<TextValueCountTo>();
        coins.gameObject.AddComponent<CoinController>();
        return coins;
    }

    [Fact]
    public void DailyRewardOpensOnAnUnclaimedDayAndCollectGrantsItOnce()
    {
        // Setting todayRewardDayID to 3 makes day index 3 today's reward: its tick shows and its
        // day text hides, while the other six show their day text only.
        PlayerPrefs.SetInt("todayRewardDayID", 3);
        var coins = DailyRewardScene();
        DailyRewardController.checkDailyReward();
        Host.Frame();
        var daily = Object.FindObjectOfType<DailyRewardController>();
        Assert.Same(coins.transform.parent, daily.transform.parent);
        Assert.True(On(daily.items[3].tick) && !On(daily.items[3].dayText));
        Assert.True(daily.items.Where((item, i) => i != 3).All(item => !On(item.tick) && On(item.dayText)));

        // Collecting closes the popup and grants day 3's reward: 200 coins, one super damage, one
        // shield and no health. The label reads 200 after one second of counting.
        daily.CollectButton();
        Assert.False(On(daily));
        Assert.Equal(200, GamePref.getCoin());
        Assert.True(ItemPref.getSuperDamageItem() == 1 && ItemPref.getShieldItem() == 1 && ItemPref.getHealthItem() == 0);
        Host.Run(1f);
        Assert.Equal("200", coins.text);

        // A second collect and a second check on the same day grant nothing more, and only one
        // controller exists under the canvas, inactive ones included.
        daily.CollectButton();
        DailyRewardController.checkDailyReward();
        Host.Frame();
        Assert.Equal(200, GamePref.getCoin());
        Assert.Single(coins.transform.parent.GetComponentsInChildren<DailyRewardController>(true));
    }

    [Fact]
    public void TheDayCountRisesOnceADayAndStopsAfterTheSeventhDay()
    {
        DailyRewardScene();
        // Marking today rewarded twice leaves the day ID at 0. Deleting today's dd/MM/yyyy key
        // makes the day unrewarded and the ID reads 1, so the count rises once per day, not once
        // per call.
        DailyRewardPref.setTodayRewarded();
        DailyRewardPref.setTodayRewarded();
        Assert.True(DailyRewardPref.isTodayRewarded() && DailyRewardPref.getDayID() == 0);
        PlayerPrefs.DeleteKey(DateTime.Now.ToString("dd/MM/yyyy"));
        Assert.True(!DailyRewardPref.isTodayRewarded() && DailyRewardPref.getDayID() == 1);

        // Day ID 7 lies past the seventh item, so no popup opens. Day 6, the last one, grants 500
        // coins, two health and two shields.
        PlayerPrefs.SetInt("todayRewardDayID", 7);
        DailyRewardController.checkDailyReward();
        Host.Frame();
        Assert.Null(Object.FindObjectOfType<DailyRewardController>());

        PlayerPrefs.SetInt("todayRewardDayID", 6);
        DailyRewardController.checkDailyReward();
        Host.Frame();
        Object.FindObjectOfType<DailyRewardController>().CollectButton();
        Assert.True(GamePref.getCoin() == 500 && ItemPref.getHealthItem() == 2 && ItemPref.getShieldItem() == 2);
    }

    [Fact]
    public void TheTimeToTheDayEndIsShown()
    {
        var label = Kit.Label("Time", Kit.Canvas().transform);
        label.gameObject.AddComponent<TimeToDayEndController>();
        Host.Frame();
        // The time left is measured after the frame, so it can trail the label by up to the
        // frame's duration. The range of −1 to 2 seconds allows for that.
        var left = DateTime.Today.AddDays(1) - DateTime.Now;
        Assert.InRange((left - TimeSpan.Parse(label.text)).TotalSeconds, -1, 2);
    }

    /// <summary>
    /// The "Achievement" resource holds an Animator, the controller and one template row:
    /// Description, Coin, Order, Count with a Process/Top fill, and Nonclaim and Claim markers. The
    /// button on the canvas gets a HighLight child before it is switched on.
    /// </summary>
    static AchievementButtonController AchievementScene()
    {
        var root = new GameObject("Achievement");
        Host.AddResource("Achievement", root);
        root.AddComponent<RectTransform>();
        root.AddComponent<Animator>();
        root.AddComponent<ArchievementController>();
        var row = Kit.Go("Row", root.transform).transform;
        foreach (var name in new[] { "Description", "Coin", "Order", "Count" }) Kit.Label(name, row);
        Kit.Add<Image>("Top", Kit.Go("Process", row.Find("Count")).transform);
        foreach (var name in new[] { "Nonclaim", "Claim" }) Kit.Go(name, row);
        row.gameObject.AddComponent<AchievementItemController>();
        var button = Kit.Go("Achievement Button", Kit.Canvas().transform, false);
        Kit.Go("HighLight", button.transform);
        button.AddComponent<AchievementButtonController>();
        button.SetActive(true);
        return button.GetComponent<AchievementButtonController>();
    }

    [Fact]
    public void TheButtonOpensThePopupWithOneRowPerKindShowingProgressAndClaim()
    {
        var button = AchievementScene();
        // Opening the popup hides the banner, and closing it with deactive shows the banner again.
        ShowAdmob.INS.showBanner();
        button.showAchievement();
        Host.Frame();
        var popup = button.transform.parent.GetComponentInChildren<ArchievementController>();
        Assert.True(popup.GetComponent<Animator>().GetBool("show"));
        Assert.False(ShowAdmob.INS.bannerShown);
        // The template row is copied once per achievement, giving two rows. The first is the
        // high-score one at 0 of 3, which cannot be claimed yet.
        var rows = popup.GetComponentsInChildren<AchievementItemController>();
        Assert.Equal(2, rows.Length);
        Assert.Equal(new[] { "Beat your best score 3 times", "500", "1", "<color=\"#00ffff\">0</color>/3" },
            new[] { Txt(rows[0], "Description"), Txt(rows[0], "Coin"), Txt(rows[0], "Order"), Txt(rows[0], "Count") });
        Assert.True(On(rows[0], "Nonclaim") && !On(rows[0], "Claim"));
        Assert.Equal("Kill 10 enemies with Archer", Txt(rows[1], "Description"));

        popup.deactive();
        Assert.True(ShowAdmob.INS.bannerShown);
        // addHighScoreArchievement(4) brings the first row to 3/3 with a full bar, and Claim
        // replaces Nonclaim. Opening again reuses the existing popup instead of adding a second
        // one.
        ArchievementList.ACHIEVEMENT_HIGH_SCORE.addHighScoreArchievement(4);
        button.showAchievement();
        Assert.Single(button.transform.parent.GetComponentsInChildren<ArchievementController>(true));
        Assert.Equal("<color=\"#00ffff\">3</color>/3", Txt(rows[0], "Count"));
        Assert.Equal(1f, rows[0].transform.Find("Count/Process/Top").GetComponent<Image>().fillAmount);
        Assert.True(On(rows[0], "Claim") && !On(rows[0], "Nonclaim"));
    }

    [Fact]
    public void ClaimingMovesTheGroupOnAndResetsTheWeaponAchievement()
    {
        // ArchievementList comes from getInstance and its list is replaced here, so the finally
        // block puts the saved list back and the change does not outlast this test.
        var list = ArchievementList.getInstance();
        var saved = list.archievementList;
        var next = ScriptableObject.CreateInstance<HighScoreArchievement>();
        next.name = "Next"; next.rewardCoin = 50; next.NumberKill = 1;
        var weapon = (UseWeaponKillEnemyArchievement)saved[1].archievementInterface;
        var other = ScriptableObject.CreateInstance<UseWeaponKillEnemyArchievement>();
        other.name = "Other";
        // other holds the last weapon index, which must stay put when the weapon achievement is
        // reset.
        other.IdxWeaponInArchievement_ID.setValue(WeaponPref.weapons.Length - 1);
        list.archievementList = new[] { saved[0], saved[1], new ArchievementList.ArchievementEntry { type = 1, archievementInterface = next } };
        try
        {
            var coins = CoinLabel();
            var button = AchievementScene();
            button.showAchievement();
            Host.Frame();
            // Rows follow list order. Entry 2 stays hidden until entry 1 is claimed, then takes
            // its place with order 2.
            var rows = button.transform.parent.GetComponentsInChildren<AchievementItemController>(true);
            Assert.Equal(3, rows.Length);
            Assert.True(On(rows[0]) && On(rows[1]) && !On(rows[2]));

            // Claiming with 12 kills pays 1000 coins, resets kills to 0 and picks a new weapon
            // index from 0 to 1 for this achievement only. The description follows that weapon's
            // name.
            weapon.CurrentKill.setValue(12);
            rows[1].claim();
            Assert.True(GamePref.getCoin() == 1000 && weapon.CurrentKill.getValue() == 0 && !On(rows[1]) && On(rows[2]));
            Host.Run(1f);
            Assert.Equal("1000", coins.text);
            Assert.Equal(new[] { "2", "Beat your best score 1 times" }, new[] { Txt(rows[2], "Order"), Txt(rows[2], "Description") });
            int id = weapon.IdxWeaponInArchievement_ID.getValue();
            Assert.InRange(id, 0, 1);
            Assert.Equal(WeaponPref.weapons.Length - 1, other.IdxWeaponInArchievement_ID.getValue());
            Assert.Equal("Kill 10 enemies with " + WeaponPref.weapons[id].name, weapon.description());

            // Claiming the new entry adds its 50 coins, giving 1050, and hides it and row 1,
            // leaving row 0.
            rows[2].claim();
            Assert.Equal(1050, GamePref.getCoin());
            Assert.True(!On(rows[1]) && !On(rows[2]) && On(rows[0]));
        }
        finally { list.archievementList = saved; }
    }

    [Fact]
    public void AdManagerKeepsOneInstanceAndAFinishedAdRevivesAndRewards()
    {
        // ReadsAdsOnAwake is added before AdManager on the same object, while the object is still
        // off.
        var go = Kit.Go("Ads", null, false);
        go.AddComponent<ReadsAdsOnAwake>();
        var ads = go.AddComponent<AdManager>();
        go.SetActive(true);
        // A second AdManager is gone by the next frame, and Instance stays the first one.
        var copy = Kit.Add<AdManager>("Ads copy");
        Host.Frame();
        Assert.True(copy == null);
        Assert.Same(ads, AdManager.Instance);

        var saveMe = Kit.Add<SaveMeMenuController>("Save Me", Kit.Canvas().transform);
        int revived = 0;
        saveMe.onBuyComplete.AddListener(() => revived++);
        // The video ad finishes here, so videoButton fires onBuyComplete once and hides the
        // save-me menu.
        saveMe.videoButton();
        Assert.True(revived == 1 && !On(saveMe));

        bool shown = false, rewarded = false;
        GlobalFunction.itemVideoRewardAds(() => shown = true, ok => rewarded = ok);
        Assert.True(shown && rewarded);

        // showInterstitialAds goes through ShowAdmob, raising its interstitial count by one.
        int interstitials = ShowAdmob.INS.interstitialShown;
        GlobalFunction.showInterstitialAds();
        Assert.Equal(interstitials + 1, ShowAdmob.INS.interstitialShown);
    }

    [Fact]
    public void SkippedOrFailedAdsReachOnlyTheFailureCallback()
    {
        var ads = Kit.Add<AdManager>("Ads");
        int finished = 0, failed = 0;
        UnityEvent onFinished = new UnityEvent(), onFailed = new UnityEvent();
        onFinished.AddListener(() => finished++);
        onFailed.AddListener(() => failed++);
        bool? result = null;
        // Skipped and Failed both call onFailed and never onFinished. The reward callback of
        // itemVideoRewardAds is not called for either, so result stays null. A Finished result
        // then calls onFinished once.
        foreach (var end in new[] { ShowResult.Skipped, ShowResult.Failed })
        {
            Advertisement.showResult = end;
            ads.ShowAd(onFinished, onFailed);
            GlobalFunction.itemVideoRewardAds(() => { }, ok => result = ok);
        }
        Assert.True(finished == 0 && failed == 2 && result == null);
        Advertisement.showResult = ShowResult.Finished;
        ads.ShowAd(onFinished, onFailed);
        Assert.True(finished == 1 && failed == 2);
    }

    [Fact]
    public void BannerHeightFollowsTheScreen()
    {
        // At the default screen the banner is 180 pixels high, at 720×1280 it is 100, and at
        // 480×800 it is 64.
        Assert.Equal(180f, GlobalFunction.GetBannerAdsPixelHeight());
        Screen.SetResolution(720, 1280, true);
        Assert.Equal(100f, GlobalFunction.GetBannerAdsPixelHeight());
        Screen.SetResolution(480, 800, true);
        Assert.Equal(64f, GlobalFunction.GetBannerAdsPixelHeight());
    }
}

// A script whose Awake reads the ad accessor before AdManager's own Awake has run.
class ReadsAdsOnAwake : MonoBehaviour
{
    /// <summary>
    /// A null Instance fails this Assert inside Awake, while
    /// AdManagerKeepsOneInstanceAndAFinishedAdRevivesAndRewards switches the object on.
    /// </summary>
    void Awake() { Assert.NotNull(AdManager.Instance); }
}
