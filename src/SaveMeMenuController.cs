using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Offers a revive for a video ad. A finished ad raises onBuyComplete; closing raises onClose.
/// </summary>
public class SaveMeMenuController : MonoBehaviour
{
    public UnityEvent onBuyComplete = new UnityEvent();
    public UnityEvent onClose = new UnityEvent();

    public void startUI()
    {
        gameObject.SetActive(true);
    }

    public void videoButton()
    {
        UnityEvent success = new UnityEvent();
        success.AddListener(() => {
            gameObject.SetActive(false);
            onBuyComplete.Invoke();
        });
        GlobalFunction.saveMeRequest(success, new UnityEvent());
    }

    public void closeButton()
    {
        gameObject.SetActive(false);
        onClose.Invoke();
    }
}
