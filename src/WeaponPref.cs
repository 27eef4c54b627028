/*
 * Holds the fixed weapon catalogue and the PlayerPrefs state that records which weapon is active
 * and which are owned. The active weapon is a single int under one key, so activating one
 * deactivates the rest. Ownership is a per-weapon flag keyed by a prefix plus previewImageName,
 * and the weapon with ID 0 always counts as owned. buy either unlocks for free or checks and
 * deducts coins through GamePref.
 */
using UnityEngine;

public static class WeaponPref
{
    private static string prefKeyActive = "WP.a";
    private static string prefKeyTakeOwn = "WP.t";

    /// <summary>
    /// Holds only display data and a price; ownership and active state are read from and written to
    /// PlayerPrefs on each call.
    /// </summary>
    public class WeaponProperty
    {
        public string previewImageName;
        public string name;
        public string delay;
        public string powerText;

        public int ID;

        public int price;
        public float damageValue;
        public WeaponProperty (int ID, string previewImageName,
            string name, int price, float damageValue,
            string delay, string powerText)
        {
            this.ID = ID;
            this.previewImageName = previewImageName;
            this.price = price;
            this.name = name;
            this.damageValue = damageValue;
            this.delay = delay;
            this.powerText = powerText;
        }

        public bool isActive ()
        {
            // With nothing saved, the default of 0 makes the weapon with ID 0 the active one.
            return PlayerPrefs.GetInt (prefKeyActive, 0) == ID;
        }

        public void setActive ()
        {
            PlayerPrefs.SetInt (prefKeyActive, ID);

            PlayerPrefs.Save ();
        }

        public bool isTakeOwn ()
        {
            //first item
            if (ID == 0)
            {
                return true;
            }

            // The flag is keyed by previewImageName, not ID; e.g. the axe's flag is stored under
            // the prefix followed by StickmanAxe.
            return PlayerPrefs.GetInt (prefKeyTakeOwn + previewImageName, 0) == 1;
        }

        /// <param name="setUnlockFree"> if true, ignore coint and unlock this weapon. </param>
        public bool buy (bool setUnlockFree = false)
        {
            // A free unlock neither checks the price nor changes the coin count.
            if (setUnlockFree)
            {
                PlayerPrefs.SetInt (prefKeyTakeOwn + previewImageName, 1);

                PlayerPrefs.Save ();

                return true;
            }

            // Example: with 25000 coins, the 20000-coin knife succeeds and leaves 5000; the
            // 30000-coin axe returns false and nothing changes.
            if (GamePref.getCoin () >= price)
            {
                PlayerPrefs.SetInt (prefKeyTakeOwn + previewImageName, 1);

                GamePref.addCoin (-price);
                return true;
            }

            return false;
        }

    }

    /// <summary>
    /// Each entry's ID equals its array index, because cards index this array by WeaponID and
    /// isActive compares by ID. Names and power texts are looked up from GameLanguage once, when
    /// the static field is initialised. damageValue is used as an image fill amount, so the entries
    /// stay between 0 and 1.
    /// </summary>
    public static WeaponPref.WeaponProperty[] weapons = new WeaponPref.WeaponProperty[] {
        new WeaponPref.WeaponProperty(0, "StickmanArcher",
            GameLanguage.getText ("ShopWeaponArcherName"), 1000, 0.3f,
            "0.3s", "x2 <color=#73d0de>" + GameLanguage.getText ("ShopWeaponPropertyPowerTypeNumber") + "</color>"),

        new WeaponPref.WeaponProperty(1,
            "StickmanAxe", GameLanguage.getText ("ShopWeaponAxeName"), 30000, 0.5f,
            "0.35s", "x2 <color=#73d0de>" + GameLanguage.getText ("ShopWeaponPropertyPowerTypeDamage") + "</color>"),

        new WeaponPref.WeaponProperty(2,
            "StickmanKnife", GameLanguage.getText ("ShopWeaponKnifeName"), 20000, 0.5f,
            "0.25s", "x2 <color=#73d0de>" + GameLanguage.getText ("ShopWeaponPropertyPowerTypeNumber") + "</color>"),

        new WeaponPref.WeaponProperty(3,
            "StickmanTenis", GameLanguage.getText ("ShopWeaponTenisName"), 6000, 0.2f,
            "0.12s", "x2 <color=#73d0de>" + GameLanguage.getText ("ShopWeaponPropertyPowerTypeDamage") + "</color>"),

        new WeaponPref.WeaponProperty(4,
            "StickmanSpear", GameLanguage.getText ("ShopWeaponSpearName"), 12000, 0.3f,
            "0.15s", "x2 <color=#73d0de>" + GameLanguage.getText ("ShopWeaponPropertyPowerTypeDamage") + "</color>"),

        new WeaponPref.WeaponProperty(5,
            "StickmanGrenade", GameLanguage.getText ("ShopWeaponGrenadeName"), 80000, 1f,
            "0.5s", "x3 <color=#73d0de>" + GameLanguage.getText ("ShopWeaponPropertyPowerTypeNumber") + "</color>"),

        new WeaponPref.WeaponProperty(6,
            "StickmanMagicCard", GameLanguage.getText ("ShopWeaponMagicCardName"), 25000, 0.4f,
            "0.25s", "x3 <color=#73d0de>" + GameLanguage.getText ("ShopWeaponPropertyPowerTypeNumber") + "</color>"),

        new WeaponPref.WeaponProperty(7,
            "StickmanBrick", GameLanguage.getText ("ShopWeaponBrickName"), 45000, 0.6f,
            "0.3s", "x2 <color=#73d0de>" + GameLanguage.getText ("ShopWeaponPropertyPowerTypeDamage") + "</color>"),

        new WeaponPref.WeaponProperty(8,
            "StickmanBottle", GameLanguage.getText ("ShopWeaponBottleName"), 8000, 0.3f,
            "0.2s", "x2 <color=#73d0de>" + GameLanguage.getText ("ShopWeaponPropertyPowerTypeDamage") + "</color>"),

        new WeaponPref.WeaponProperty(9,
            "StickmanShovel", GameLanguage.getText ("ShopWeaponShovelName"), 40000, 0.6f,
            "0.4s", "x2 <color=#73d0de>" + GameLanguage.getText ("ShopWeaponPropertyPowerTypeDamage") + "</color>")
    };

    /// <summary>
    /// Returns the first weapon whose ID matches the stored active ID, or null if none matches.
    /// </summary>
    public static WeaponProperty getCurrentActiveWeapon ()
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            if (weapons[i].isActive ())
            {
                return weapons[i];
            }
        }

        return null;
    }

}
