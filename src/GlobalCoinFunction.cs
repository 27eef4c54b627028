/*
 * Holds callbacks for shop coin data and package values, and each request method stores its
 * callback in a public static field, replacing any earlier one. ShopCoinItem pairs a coin count
 * with a price kept as text.
 */
using System;
using UnityEngine;

[Serializable]
public static class GlobalCoinFunction {
   #region ShoPackageMethod
   public static System.Action<ShopCoinInformation> returnshopcoinValue;
   public static System.Action<float[]> returnfloatValue;

   public static void requestShopCoinValue(System.Action<ShopCoinInformation> callback) {
      returnshopcoinValue = callback;
   }
   public static void requestShopPackageValue(System.Action<float[]> callback) {
      returnfloatValue = callback;
   }
   #endregion

   [Serializable]
   public class ShopCoinInformation {
      public ShopCoinItem[] items;
   }

   [Serializable]
   public class ShopCoinItem {
      public int       coin;
      public string    price;
   }
}
