/*
 * Keeps one persistent AdManager that initializes Unity Ads and shows ads on request. Each ShowAd
 * overload stores the caller's callbacks in fields and clears the other overload's, then shows the
 * ad only if it is ready. AdCallbackhandler later reads those fields to report the result, so a
 * newer request replaces the callbacks of one still pending.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;

public class AdManager : MonoBehaviour {
   private static AdManager instance = null;

   /// <summary>
   /// Lazily finds an existing AdManager in the loaded scenes and returns null if there is none.
   /// </summary>
   public static AdManager Instance {
      get {
         if (AdManager.instance == null) {
            AdManager.instance = FindObjectOfType<AdManager>();
         }
         return AdManager.instance;
      }
   }

   void Awake() {
      // A later copy destroys itself, so Initialize runs only once. The instance may already be
      // this object, when the accessor found it before this Awake ran.
      if (AdManager.instance && AdManager.instance != this) {
         Destroy(gameObject);
      } else {
         AdManager.instance = this;
         Advertisement.Initialize(GlobalVariable.adsGameId);
         DontDestroyOnLoad(gameObject);
      }
   }

   UnityEvent onFinishedEvent;
   UnityEvent onFailedEvent;
   System.Action<bool> onResult;

   public void ShowAd(UnityEvent finishedEvent, UnityEvent failedEvent, string placementId = "") {
      this.onFinishedEvent = finishedEvent;
      this.onFailedEvent   = failedEvent;
      // Cleared because the result handler falls back to onResult when onFinishedEvent is null,
      // and a stale callback from an earlier Action request would otherwise fire.
      this.onResult        = null;

      if (string.Equals(placementId, string.Empty)) {
         placementId = null;
      }

      ShowOptions options = new ShowOptions();

      options.resultCallback = AdCallbackhandler;
      // If no ad is ready, nothing is shown and no callback of either kind is invoked.
      if (Advertisement.IsReady(placementId)) {
         Advertisement.Show(placementId, options);
      }
   }

   public void ShowAd(System.Action onShow, System.Action<bool> callback, string placementId = "") {
      this.onResult        = callback;
      this.onFinishedEvent = null;
      this.onFailedEvent   = null;

      if (string.Equals(placementId, string.Empty)) {
         placementId = null;
      }

      ShowOptions options = new ShowOptions();

      options.resultCallback = AdCallbackhandler;
      if (Advertisement.IsReady(placementId)) {
         onShow();
         Advertisement.Show(placementId, options);
      }
   }

   void AdCallbackhandler(ShowResult result) {
      switch (result) {
      case ShowResult.Finished:
         Debug.Log("Unity Ads Finished");
         if (this.onFinishedEvent != null) {
            this.onFinishedEvent.Invoke();
         } else if (this.onResult != null) {
            this.onResult(true);
         }
         break;

      // Skipped and Failed results notify only the failed UnityEvent, never onResult.
      case ShowResult.Skipped:
         if (this.onFailedEvent != null) {
            this.onFailedEvent.Invoke();
         }
         break;

      case ShowResult.Failed:
         if (this.onFailedEvent != null) {
            this.onFailedEvent.Invoke();
         }
         break;
      default:
         break;
      }
   }

   /// <summary>
   /// Freezes game time while an ad is showing, then restores the earlier time scale.
   /// </summary>
   IEnumerator WaitForAd() {
      float previousTimeScale = Time.timeScale;

      Time.timeScale = 0;
      yield return null;

      while (Advertisement.isShowing) {
         yield return null;
      }

      Time.timeScale = previousTimeScale;
   }
}
