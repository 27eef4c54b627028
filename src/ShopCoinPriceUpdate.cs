/*
 * Fills the shop's coin packs with coin counts and prices from ShopCoinPref.coinInformation,
 * matching each child of items to the table entry at its sibling index. It also subscribes one
 * handler per item to ShopCoinPref.updateShopUI, so the labels are rewritten when the remote table
 * arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCoinPriceUpdate : MonoBehaviour
{
    public Transform items;

    // Use this for initialization
    void Start ()
    {
        UpdatePrice ();

    }

    public void UpdatePrice ()
    {

        for (int i = 0; i < items.childCount; i++)
        {
            var item = items.GetChild (i);

            var numberOfCoin = item.Find ("Preview/NumberOfCoin").GetComponentInChildren<Text> ();
            var cost = item.Find ("Preview/Cost").GetComponent<Text> ();

            // The shown amount is doubled while isIDHadBought returns false for that index; e.g.
            // the default 3500-coin pack then shows 7000.
            numberOfCoin.text = (ShopCoinPref.coinInformation.items[item.GetSiblingIndex ()].coin *
                (ShopCoinFirstBuyController.isIDHadBought (item.GetSiblingIndex ()) ? 1 : 2)).ToString ();

            cost.text = ShopCoinPref.coinInformation.items[item.GetSiblingIndex ()].price + " $";

            ShopCoinPref.updateShopUI += () =>
            {

                // Handlers stay on the static action, and Unity's overloaded == treats destroyed
                // objects as null, so handlers from a destroyed shop do nothing.
                if (this != null && numberOfCoin != null && cost != null)
                {
                    numberOfCoin.text = (ShopCoinPref.coinInformation.items[item.GetSiblingIndex ()].coin *
                        (ShopCoinFirstBuyController.isIDHadBought (item.GetSiblingIndex ()) ? 1 : 2)).ToString ();

                    cost.text = ShopCoinPref.coinInformation.items[item.GetSiblingIndex ()].price + " $";
                }

            };
        }

    }
}
