using System.Linq;
using UnityEngine;

// Gives a spawned stickman the health and the "Armor" (hat) object of an armor stickman prefab.
public static class StickmanArmorUpdate
{
    public static void UpdateStickmanArmor(StickmanArcherCharacter armor, StickmanArcherCharacter stickman, float healthScale) {
        stickman.health = armor.health * healthScale;
        Transform hat = findArmor(armor.transform);
        Transform old = findArmor(stickman.transform);
        if (hat == null || old == null)
            return;
        Transform copy = Object.Instantiate(hat, old.parent, false);
        copy.name = old.name;
        copy.SetSiblingIndex(old.GetSiblingIndex());
        Object.Destroy(old.gameObject);
    }

    static Transform findArmor(Transform root) {
        return root.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == "Armor");
    }
}
