/*
 * Keeps a BoxCollider2D matching this object's RectTransform: Awake finds or adds the collider,
 * and each dimension change reapplies the rect's center and size to it.
 */
using UnityEngine;

public class BoxColliderFitter : MonoBehaviour
{
    BoxCollider2D boxCollider;
    RectTransform rectTransform;

    void Awake()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        if (boxCollider == null)
        {
            boxCollider = gameObject.AddComponent<BoxCollider2D>();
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
        if (boxCollider == null || rectTransform == null)
        {
            return;
        }
        
        // The rect's center is measured from the pivot, so this offset keeps the box over the rect
        // for any pivot.
        boxCollider.offset = rectTransform.rect.center;
        boxCollider.size = rectTransform.rect.size;
    }

}
