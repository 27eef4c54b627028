using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raises onClicked when its button is clicked.
/// </summary>
public class ButtonLurchController : MonoBehaviour
{
    public UnityEvent onClicked = new UnityEvent();

    void OnMouseUpAsButton()
    {
        onClicked.Invoke();
    }
}
