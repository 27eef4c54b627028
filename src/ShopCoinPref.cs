/*
 * Keeps the shop's coin-pack table, a coin amount and a price text per pack, in PlayerPrefs as
 * JSON and serves it through a lazily filled cache. The first read of coinInformation loads the
 * stored table or a built-in default, then asks GlobalCoinFunction.requestShopCoinValue for a
 * fresh one. When that callback runs, the cache and storage are replaced and updateShopUI is
 * invoked so subscribers can redraw.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public static class ShopCoinPref
{
    private static string prefKey = "CoinInformation";

    private static GlobalCoinFunction.ShopCoinInformation cachedCoinInformation;

    /// <summary>
    /// Starts as an empty action, so invoking it works with no subscribers; UI code appends
    /// handlers with +=.
    /// </summary>
    public static Action updateShopUI = () => { };

    public static GlobalCoinFunction.ShopCoinInformation getCoinsInformation ()
    {
        GlobalCoinFunction.ShopCoinInformation result =
            JsonUtility.FromJson<GlobalCoinFunction.ShopCoinInformation> (
                PlayerPrefs.GetString (prefKey));
        // If parsing yields no object or no items array, the eight built-in packs are returned
        // instead; they are not saved here.
        if (result == null || result.items == null)
        {
            result = new GlobalCoinFunction.ShopCoinInformation {
                items = new GlobalCoinFunction.ShopCoinItem[] {

                new GlobalCoinFunction.ShopCoinItem {
                    coin = 3500,
                    price = "0.99"
                },
                new GlobalCoinFunction.ShopCoinItem {
                    coin = 11000,
                    price = "2.99"
                },
                new GlobalCoinFunction.ShopCoinItem {
                    coin = 19000,
                    price = "4.99"
                },
                new GlobalCoinFunction.ShopCoinItem {
                    coin = 28000,
                    price = "6.99"
                },
                new GlobalCoinFunction.ShopCoinItem {
                    coin = 40000,
                    price = "9.99"
                },
                new GlobalCoinFunction.ShopCoinItem {
                    coin = 90000,
                    price = "19.99"
                },
                new GlobalCoinFunction.ShopCoinItem {
                    coin = 150000,
                    price = "29.99"
                },
                new GlobalCoinFunction.ShopCoinItem {
                    coin = 210000,
                    price = "39.99"
                }

            }
            };
        }

        return result;
    }

    public static void setCoinInformation (GlobalCoinFunction.ShopCoinInformation info)
    {
        // Stores the whole table at once; Save flushes PlayerPrefs to disk now instead of at
        // application exit.
        PlayerPrefs.SetString (prefKey, JsonUtility.ToJson (info));

        PlayerPrefs.Save ();
    }

    public static GlobalCoinFunction.ShopCoinInformation coinInformation
    {
        get
        {

            // Only the first access sends the remote request; until its callback runs, callers get
            // the stored or default table.
            if (cachedCoinInformation == null)
            {

                cachedCoinInformation = getCoinsInformation ();

                GlobalCoinFunction.requestShopCoinValue (coinInformationResult =>
                {
                    cachedCoinInformation = coinInformationResult;

                    setCoinInformation (coinInformationResult);

                    updateShopUI ();

                });

            }

            return cachedCoinInformation;

        }


    }
}
