/*
 * Keeps a CircleCollider2D fitted inside this object's RectTransform, adding the collider in Awake
 * if it is absent and refitting it whenever the rect's dimensions change.
 */
using UnityEngine;

public class CircleColliderFitter : MonoBehaviour
{
    CircleCollider2D circleCollider;
    RectTransform rectTransform;

    void Awake()
    {
        circleCollider = GetComponent<CircleCollider2D>();
        if (circleCollider == null)
        {
            circleCollider = gameObject.AddComponent<CircleCollider2D>();
        }
        
        rectTransform = GetComponent<RectTransform>();
        updateSize();
    }

    void OnRectTransformDimensionsChange()
    {
        updateSize();
    }

    void updateSize()
    {
        if (circleCollider == null || rectTransform == null)
        {
            return;
        }

        circleCollider.offset = rectTransform.rect.center;
        // The radius fits the shorter side, so a 100 by 60 rect gives a radius of 30.
        circleCollider.radius = Mathf.Min(rectTransform.rect.width,rectTransform.rect.height)/2;
    }

}
