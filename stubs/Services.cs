// Stand-ins for the game's services: Unity Ads, Firebase Analytics, AdMob, the hide-ad plug-in and billing.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Advertisements
{
    // Stand-in for Unity Ads: every ad is ready once initialized and plays to the end (or ends as showResult says).
    public static class Advertisement
    {
        public static bool isInitialized, isShowing;
        /// <summary>How the ads end (Host.Reset sets it back to Finished); tests may set Skipped or Failed.</summary>
        public static ShowResult showResult = ShowResult.Finished;
        public static void Initialize(string gameId) { isInitialized = true; }
        public static bool IsReady(string placementId) { return isInitialized; }
        public static void Show(string placementId, ShowOptions options)
        {
            isShowing = true;
            Debug.Log("Ad shown: " + placementId);
            options.resultCallback(showResult);
            isShowing = false;
        }
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public enum ShowResult { Failed, Skipped, Finished }
}

namespace Firebase.Analytics
{
    // Stand-in for Firebase Analytics: events go to the log.
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) { Debug.Log("Analytics: " + name); }
        public static void LogEvent(string name, string parameterName, string parameterValue) { Debug.Log("Analytics: " + name + " " + parameterName + "=" + parameterValue); }
        public static void LogEvent(string name, string parameterName, int parameterValue) { Debug.Log("Analytics: " + name + " " + parameterName + "=" + parameterValue); }
    }
}

// Stand-in for the AdMob plug-in: counts interstitials and keeps the banner's state.
public class ShowAdmob
{
    static ShowAdmob ins;
    public static ShowAdmob INS { get { return ins ?? (ins = new ShowAdmob()); } }
    public bool bannerShown;
    public int interstitialShown;
    public void ShowInterstitial() { interstitialShown++; Debug.Log("AdMob: interstitial"); }
    public void showBanner() { bannerShown = true; Debug.Log("AdMob: banner shown"); }
    public void hideBanner() { bannerShown = false; Debug.Log("AdMob: banner hidden"); }
}

// Stand-in for the plug-in that hides its own ads.
public class PELSAREXGlobal
{
    public static PELSAREXGlobal sharedInstance = new PELSAREXGlobal();
    public void callhidemyad() { Debug.Log("PELSAREXGlobal: hide ad"); }
}

// Stand-in for in-app billing: every purchase stays unpaid; only test code may subclass it to pay.
public class PurchaseInappHandler
{
    public static PurchaseInappHandler mInstance = new PurchaseInappHandler();
    public virtual void Purchase(UnityEvent callback, int productIndex) { Debug.Log("Billing: product " + productIndex + " not paid"); }
    public virtual void Purchase(Action<bool> callback, float amount) { Debug.Log("Billing: " + amount + "$ not paid"); callback(false); }
}
