/*
 * Shows the special offer packages in the shop and handles buying them. Each controller row
 * displays the package at packageID in a static table. Each table entry loads its image and its
 * package asset from Resources by bundle name, and the asset supplies the price, the sale and the
 * purchase effect. A row turns itself off once its package can no longer be bought. A buy passes
 * the shop price to GlobalFunction.purchaseItemsPackage; on success it logs to Firebase Analytics,
 * grants the package, refreshes all active rows and raises onBought.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Firebase.Analytics;

public class ShopItemPackageController : MonoBehaviour
{
    public int packageID;

    public UnityEvent onBought;

    /// <summary>
    /// packageID indexes ShopItemPackagesPref.items, and an out-of-range value throws on every
    /// access.
    /// </summary>
    ShopItemPackagesPref.ItemPackageInfo info
    {
        get
        {
            return ShopItemPackagesPref.items[packageID];
        }
    }

    private void Awake()
    {
        // The handler stays on the static delegate after the row is destroyed; Unity's equality
        // reports destroyed objects as null, so such stale handlers do nothing.
        ShopPackageFunction.callback += () => {
            if(this != null && gameObject.activeInHierarchy)
            {
                UpdateView();
            }
        };
    }

    private void OnEnable()
    {
        UpdateView();
    }

    public void UpdateView()
    {
        if(info.package.isAvailableToBuy())
        {
            // Depends on the child paths Title, Content/Image, Content/Sale and Buy existing under
            // the row.
            transform.Find("Title").GetComponentInChildren<Text>().text = info.title;
            transform.Find("Content/Image").GetComponentInChildren<Image>().sprite = info.image;
            Transform saleTransform = transform.Find("Content/Sale");
            int sale = info.package.sale();
            // A sale of 0 or 100 hides the badge; e.g. 30 shows "30%". The text is set in both
            // cases.
            if (sale == 0 || sale == 100)
                saleTransform.gameObject.SetActive(false);
            else
                saleTransform.gameObject.SetActive(true);
            saleTransform.GetComponentInChildren<Text>().text = string.Empty+ sale + "%";
            var buyTransform = transform.Find("Buy");
            buyTransform.GetComponentInChildren<Text>().text = info.package.newPrice();
            ButtonLurchController lurchController = buyTransform.GetComponentInChildren<ButtonLurchController>();
            // A fresh UnityEvent each time, so repeated UpdateView calls do not pile up listeners.
            lurchController.onClicked = new UnityEvent();
            lurchController.onClicked.AddListener(clickedBuy);
        }
        else
        {
            // Once hidden, the row also skips callback refreshes because of the activeInHierarchy
            // check.
            gameObject.SetActive(false);
        }
    }

    public void clickedBuy()
    {
        // The purchase result callback; a failed purchase does nothing.
        System.Action<bool> buySuccess = new System.Action<bool>((bool success) =>
            {
                if (success)
                {
                    FirebaseAnalytics.LogEvent("packagespecial", "packageid", packageID);
                    // Granted before the refresh so isAvailableToBuy sees the new ownership and
                    // sold-out rows hide.
                    info.package.buyPackage();
                    foreach (var b in FindObjectsOfType<ShopItemPackageController>())
                    {
                        b.UpdateView();
                    }
                    onBought.Invoke();
                }
            }
        );

        // The price comes from ShopPackageFunction.itemsList at the same packageID, so both tables
        // must share indices.
        GlobalFunction.purchaseItemsPackage(ShopPackageFunction.itemsList[packageID].priceShop.getValue(), buySuccess);
    }
}

public static class ShopItemPackagesPref
{
    public class ItemPackageInfo
    {
        public string bundleName;
        public string title;
        public string description;
        public string[] itemsShow;
        Sprite _image;
        public Sprite image
        {
            get{
                // Cached after the first successful load of "img_" + bundleName; a missing sprite
                // stays null and is retried on the next access.
                if(_image == null)
                {
                    _image = Resources.Load<Sprite>("img_"+bundleName);
                }
                return _image;
            }
        }
        ShopPackageInterface _package;
        public ShopPackageInterface package
        {
            get
            {
                if(_package == null)
                {
                    // Loads the asset named "script_" + bundleName, e.g.
                    // "script_Pakage_TenisSpearKnife", and caches it the same way as the image.
                    _package = Resources.Load<ShopPackageInterface>("script_" + bundleName);
                }
                return _package;
            }
        }
    }

    /// <summary>
    /// Entry order defines packageID. The titles call GameLanguage.getText once, when the static
    /// table is first initialized.
    /// </summary>
    public static ItemPackageInfo[] items = new ItemPackageInfo[]
    {
        new ItemPackageInfo(){bundleName = "Pakage_TenisSpearKnife", title = GameLanguage.getText("PackageWeapon")+" 1", description="Weapons: Tenis + Spear + Knife", itemsShow = new string[]{"PackWeaponTenis", "PackWeaponSpear", "PackWeaponKnife"}},
        new ItemPackageInfo(){bundleName = "Pakage_AxeGrenadeMagicCard", title = GameLanguage.getText("PackageWeapon")+" 2", description="Weapons: Axe + Grenade + Magic Card", itemsShow = new string[]{"PackWeaponAxe","PackWeaponGrenade", "PackWeaponMagicCard"}},
        new ItemPackageInfo(){bundleName = "Pakage_BottleShovelBrick", title = GameLanguage.getText("PackageWeapon")+" 3", description="Weapons: Bottle + Shovel + Brick", itemsShow = new string[]{"PackWeaponBottle", "PackWeaponShovel", "PackWeaponBrick"}},
        new ItemPackageInfo(){bundleName = "Pakage_BrickShovelAxe", title = GameLanguage.getText("PackageWeapon")+" 4", description="Weapons: Brick + Shovel + Axe", itemsShow = new string[]{"PackWeaponBrick", "PackWeaponShovel", "PackWeaponAxe"}},
        new ItemPackageInfo(){bundleName = "Pakage_TenisBottleMagicCard", title = GameLanguage.getText("PackageWeapon")+" 5", description="Weapons: Tenis + Bottle + Magic Card", itemsShow = new string[]{"PackWeaponTenis", "PackWeaponBottle", "PackWeaponMagicCard"}},


        new ItemPackageInfo(){bundleName = "Pakage_4kCoin10Health15SuperDamage", title = GameLanguage.getText("PackageItemAndCoin")+" 1", description= "Combo: 4000 Coins + 10 Health item + 15 Superdamage item", itemsShow = new string[]{"Pack10HealthItem", "PackCoinItem", "Pack15SuperDamageItem"}},
        new ItemPackageInfo(){bundleName = "Pakage_4kCoin15SuperDamage15Shield", title = GameLanguage.getText("PackageItemAndCoin")+" 2", description= "Combo: 4000 Coins + 15 Superdamage item + 15 Shield", itemsShow = new string[]{"Pack15SuperDamageItem", "PackCoinItem", "Pack15ShieldItem"}},
        new ItemPackageInfo(){bundleName = "Pakage_4kCoin15Shield15Freeze", title = GameLanguage.getText("PackageItemAndCoin")+" 3", description= "Combo: 4000 Coins + 15 Shield item + 15 Freeze item", itemsShow = new string[]{"Pack15ShieldItem", "PackCoinItem", "Pack15FreezeItem"}},
        new ItemPackageInfo(){bundleName = "Pakage_15Health15SuperDamage15Shield15Freeze", title = GameLanguage.getText("PackageItemAndCoin")+" 4", description= "Combo: 15 x All Item", itemsShow = new string[]{"Pack15HealthItem", "Pack15SuperDamageItem", "Pack15ShieldItem", "Pack15FreezeItem"}},
    };
}
