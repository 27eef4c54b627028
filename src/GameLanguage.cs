using System.Collections.Generic;

/// <summary>
/// English texts by key. Weapon names must match the package descriptions, since WeaponsPackage
/// finds weapons by name.
/// </summary>
public static class GameLanguage
{
    static Dictionary<string, string> english = new Dictionary<string, string>
    {
        { "PackageWeapon", "Weapon Package" },
        { "PackageItemAndCoin", "Item Package" },
        { "ShopWeaponArcherName", "Archer" },
        { "ShopWeaponAxeName", "Axe" },
        { "ShopWeaponKnifeName", "Knife" },
        { "ShopWeaponTenisName", "Tenis" },
        { "ShopWeaponSpearName", "Spear" },
        { "ShopWeaponGrenadeName", "Grenade" },
        { "ShopWeaponMagicCardName", "Magic Card" },
        { "ShopWeaponBrickName", "Brick" },
        { "ShopWeaponBottleName", "Bottle" },
        { "ShopWeaponShovelName", "Shovel" },
        { "ShopWeaponPropertyPowerTypeNumber", "Arrows" },
        { "ShopWeaponPropertyPowerTypeDamage", "Damage" },
        { "AchievementUseWeaponKillEnemy", "Kill {1} enemies with {0}" },
    };

    /// <summary>
    /// An unknown key returns the key itself.
    /// </summary>
    public static string getText(string key)
    {
        string text;
        return english.TryGetValue(key, out text) ? text : key;
    }
}
