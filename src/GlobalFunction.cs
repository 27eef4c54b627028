/*
 * Static entry points that forward game requests to the banner and interstitial ad helper, to
 * AdManager, to the in-app purchase handler and to store pages, and that hold a sale callback.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public static class GlobalFunction {
   #region Admob
   public static void showInterstitialAds() {
      ShowAdmob.INS.ShowInterstitial();
   }

   public static void showAds(bool show) {
      if (show) {
         ShowAdmob.INS.showBanner();
      } else {
         ShowAdmob.INS.hideBanner();
      }
   }

   public static float GetBannerAdsPixelHeight() {
      // Converts the screen height to density-independent units at 160 per inch and picks a banner
      // height from it. For example, 1920 px at 480 dpi gives 640 dp, so the banner is 50 dp,
      // returned as 50 × 480 / 160 = 150 px.
      float screenDp = Screen.height / Screen.dpi * 160;
      float bannerHeight = 0;

      if (screenDp <= 400) {
         bannerHeight = 32;

      } else if (screenDp <= 720) {
         bannerHeight = 50;
      } else {
         bannerHeight = 90;
      }

      return bannerHeight * (Screen.dpi / 160);
   }
   #endregion

   #region PurChaseRequest
   public static void purchase(int productIndex, UnityEvent callback) {
      PurchaseInappHandler.mInstance.Purchase(callback, productIndex);
   }
   #endregion

   #region You need ad
   public static void saveMeRequest(UnityEvent onSuccess, UnityEvent onFail) {
      // Uses the UnityEvent overload with the default placement, so onSuccess fires only on a
      // finished ad and onFail on a skipped or failed one.
      AdManager.Instance.ShowAd(onSuccess, onFail);
   }
   #endregion

   #region LinkButton
   public static void rateButton() {
      Application.OpenURL("https://play.google.com/store/apps/details?id=com.elvinex.stickmanshooter");
   }
   public static void moreGameButton() {
      Application.OpenURL("https://play.google.com/store/apps");
   }
   #endregion

   #region ShareScore
   public static void onePlayerShareScore() {
   }
   public static void twoPlayerShareScore() {
   }
   #endregion

   #region VideoRewardValue
   public static void itemVideoRewardAds(Action onShow, Action<bool> callback) {
      AdManager.Instance.ShowAd(onShow, callback);
   }
   #endregion

   #region SalePackage
   public static Action<int[]> percentSaleValue;
   public static void requestSale(Action<int[]> callback) {
      // Keeps only the latest callback, and a new request replaces the earlier one.
      percentSaleValue = callback;
   }
   #endregion

   #region PurChaseRequest
   public static void purchaseItemsPackage(float amount, Action<bool> callback) {
      PurchaseInappHandler.mInstance.Purchase(callback, amount);
      Debug.Log("Purchase " + amount + "$");
   }
   #endregion

   /// <summary>
   /// A concrete subclass gives UnityEvent&lt;int&gt; a non-generic type.
   /// </summary>
   public class IntEvent : UnityEvent<int> { }

   public static bool checkreadyvideoads() {
      return true;
   }
}
