/*
 * When bought, adds the package's coins and power-ups to the saved totals, then refreshes every
 * coin and item counter in the scene. Its price and discount come from the itemsList entry
 * picked by id.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ShopPackage",menuName = "StickmanArcher/ShopPackage", order = 1)]
public class CoinAndItemsPackage : ShopPackageInterface
{
	/// <summary>
	/// Key into ShopPackageFunction.itemsList, used by every price, sale and globalInfo
	/// lookup.
	/// </summary>
	public int id;
	public int coin;
	public int healthItems;

	public int superDamageItems;
	public int shieldItems;
	public int freezeItems;

	public override string oldPrice()
	{
		return ShopPackageFunction.itemsList [id].priceOriginalPlists + " $";
	}

	public override string newPrice()
	{
		return ShopPackageFunction.itemsList [id].priceShop.getValue() + " $";
	}

	public override int sale()
	{
		return ShopPackageFunction.itemsList [id].sale.getValue();
	}

	public override bool isAvailableToBuy()
	{
		return true;
	}

	public override void buyPackage()
	{
		// Zero or negative amounts are skipped, so coin counters refresh only when coins were
		// granted.
		if (coin > 0)
		{
			GamePref.addCoin (coin);

			CoinController[] coinControllers = GameObject.FindObjectsOfType<CoinController> ();
			for (int i = 0; i < coinControllers.Length; i++)
			{
				coinControllers [i].updateUI (0,0.6f);
			}

			ShopCoinController[] shopCoinControllers = GameObject.FindObjectsOfType<ShopCoinController> ();
			for (int i = 0; i < shopCoinControllers.Length; i++)
			{
				shopCoinControllers [i].updateCoinUI (0.6f,0);
			}
		}

		if (healthItems > 0) 
		{
			ItemPref.addHealthItem (healthItems);
		}

		if (superDamageItems > 0) 
		{
			ItemPref.addSuperDamageItem (superDamageItems);
		}

		if (shieldItems > 0) 
		{
			ItemPref.addShieldItem (shieldItems);
		}

		if (freezeItems > 0) 
		{
			ItemPref.addFreezeItem (freezeItems);
		}

		// Runs after every purchase, even one granting no items, and after all stocks are added,
		// so counters read final totals.
		ItemNumberCountController[] itemNumberCountControllers = GameObject.FindObjectsOfType<ItemNumberCountController> ();
		for (int i = 0; i < itemNumberCountControllers.Length; i++)
		{
			itemNumberCountControllers [i].UpdateNumberCount ();
		}
	}

	public override ShopPackageFunction.ShopPackageInfo globalInfo()
	{
		return ShopPackageFunction.itemsList [id];
	}

}
