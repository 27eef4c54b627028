/*
 * Defines a package asset that bundles several weapons. Its prices and sale come from
 * ShopPackageFunction.itemsList at ID, buying grants each listed weapon by name, and the package
 * stays buyable while a listed weapon is still unowned.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "WeaponsPackage", menuName = "StickmanArcher/WeaponsPackage", order = 1)]
public class WeaponsPackage : ShopPackageInterface {
	public int ID;
	public string[] weaponNames;

	public override string oldPrice()
	{
		return ShopPackageFunction.itemsList[ID].priceOriginalPlists + " $";
	}

	public override string newPrice(){
		return ShopPackageFunction.itemsList[ID].priceShop.getValue() + " $";
	}
	public override int sale(){
		return ShopPackageFunction.itemsList[ID].sale.getValue();
	}

	public override void buyPackage(){
		foreach (var weaponName in weaponNames)
		{
			// Names are matched without regard to case; a name with no match is logged and
			// skipped.
			var weaponPref = WeaponPref.weapons.FirstOrDefault(weapon => weapon.name.Equals(weaponName, System.StringComparison.OrdinalIgnoreCase));
			if (weaponPref != null)
			{
				weaponPref.buy(true);
			}
			else
			{
				Debug.LogError("Not found weapon " + weaponName);
			}
		}
	}
	public override bool isAvailableToBuy(){
		// Returns true at the first unowned weapon, false at the first unknown name, and false
		// when all listed weapons are owned.
		foreach (var weaponName in weaponNames)
		{
			var weaponPref = WeaponPref.weapons.FirstOrDefault(weapon => weapon.name.Equals(weaponName,System.StringComparison.OrdinalIgnoreCase));
			if (weaponPref != null)
			{
				if(!weaponPref.isTakeOwn()){
					return true;
				}
			}
			else
			{
				return false;
			}
		}
		return false;
	}

    public override ShopPackageFunction.ShopPackageInfo globalInfo()
    {
        return ShopPackageFunction.itemsList[ID];
    }
}
