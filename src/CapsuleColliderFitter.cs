/*
 * Keeps a CapsuleCollider2D fitted to this object's RectTransform. Awake finds or adds the
 * collider, and each dimension change reapplies the rect's center and size, along with the axis
 * the capsule runs along.
 */
using UnityEngine;

public class CapsuleColliderFitter : MonoBehaviour
{
    CapsuleCollider2D capsuleCollider;
    RectTransform rectTransform;

    void Awake()
    {
        capsuleCollider = GetComponent<CapsuleCollider2D>();
        if (capsuleCollider == null)
        {
            capsuleCollider = gameObject.AddComponent<CapsuleCollider2D>();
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
        if (capsuleCollider == null || rectTransform == null)
        {
            return;
        }

        // A wider rect gets a horizontal capsule, and a square one, such as 50 by 50, falls
        // through to vertical.
        if (rectTransform.rect.width > rectTransform.rect.height)
        {
            capsuleCollider.direction = CapsuleDirection2D.Horizontal;
        }
        else
        {
            capsuleCollider.direction = CapsuleDirection2D.Vertical;
        }
        capsuleCollider.offset = rectTransform.rect.center;
        capsuleCollider.size = rectTransform.rect.size;
    }

}
