using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The menu entry lets designers create this challenge as an asset; each asset picks its own kill
/// target.
/// </summary>
[CreateAssetMenu(fileName = "UseWeaponKillEnemyArchievement", menuName = "StickmanArcher/Achievement_UseWeaponKillEnemyArchievement", order = 1)]
public class UseWeaponKillEnemyArchievement : ArchievementInterface {
    [NonSerialized]
    GameIntegerPreference m_idxWeapon;
    /// <summary>
    /// Not saved into the asset; the chosen weapon index lives only in the preference, keyed by
    /// the object's name like the progress.
    /// </summary>
    public GameIntegerPreference IdxWeaponInArchievement_ID {
        get {
            if (m_idxWeapon == null) {
                m_idxWeapon = new GameIntegerPreference(name + ".weaponID", 0);
            }
            return m_idxWeapon;
        }
    }

    public UseWeaponKillEnemyArchievement() { }
    public override string description() {
        var weaponPros = WeaponPref.weapons[IdxWeaponInArchievement_ID.getValue()];
        return string.Format(GameLanguage.getText("AchievementUseWeaponKillEnemy"), weaponPros.name, NumberKill);
    }

    public override void resetArchievement() {
        // At least one weapon must be owned, otherwise indexing an empty array below throws.
        var weaponTaked = WeaponPref.weapons.Where(a => a.isTakeOwn()).ToArray();
        var weaponNotTaked = WeaponPref.weapons.Where(a => !a.isTakeOwn()).ToArray();
        var w = weaponTaked[UnityEngine.Random.Range(0, weaponTaked.Length)];
        // Range(0, 2) returns 0 or 1, so when unowned weapons exist there is an even chance of
        // targeting the unowned weapon with the lowest ID instead.
        if(weaponNotTaked.Length > 0 && UnityEngine.Random.Range(0, 2) == 0) {
            w = weaponNotTaked.OrderBy(a => a.ID).FirstOrDefault();
        }
        // The index is stored, not the weapon, so description() can look it up again later.
        var index = WeaponPref.weapons.ToList().IndexOf(w);
        IdxWeaponInArchievement_ID.setValue(index);
    }
}
