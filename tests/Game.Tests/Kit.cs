using UnityEngine;

static partial class Kit
{
    /// <summary>An empty scene, preferences and time; statics the scripts keep across scenes cleared.</summary>
    public static void Reset()
    {
        Host.Reset();
        Debug.unityLogger.logEnabled = false;
        OnlineLoadingCommunicate.pairedInformation = null;
        PurchaseInappHandler.mInstance = new PurchaseInappHandler();
    }
}
