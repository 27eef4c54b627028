/*
 * Copies this object's RectTransform scale, width, height and x/y position onto the RectTransform
 * of each listed canvas, and switches that canvas on. Start caches those RectTransforms once, in
 * the same order as the canvas array. Update then reapplies the values only in frames where this
 * transform's hasChanged flag is set.
 */
using UnityEngine;

// Scales the world-space canvases' width and height to match this object's RectTransform

public class CanvasWorldSpaceScaler : MonoBehaviour
{
    public Canvas[] canvas;
    private RectTransform sizeProvider;
    private RectTransform[] imageRect;

    void Start()
    {
        if (canvas == null)
        {
            return;
        }
        
        sizeProvider = GetComponent<RectTransform>();
        imageRect = new RectTransform[canvas.Length];
        for (int i = 0; i < imageRect.Length; i++)
        {
            imageRect[i] = canvas[i].GetComponent<RectTransform>();
        }
    }

    void Update()
    {
        if (canvas == null)
        {
            return;
        }

        if (transform.hasChanged)
        {
            for (int i = 0; i < imageRect.Length; i++)
            {
                updateDimension(imageRect[i]);
            }
            // Clearing the flag means the copy runs again only after something sets hasChanged on
            // this transform once more.
            transform.hasChanged = false; // This line will save a lot of performance
        }
    }

    void updateDimension(RectTransform rect)
    {
        if (!isEqual(rect.localScale, sizeProvider.localScale))
        {
            rect.localScale = sizeProvider.localScale;
        }
        if (sizeProvider.rect.width != rect.rect.width)
        {
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sizeProvider.rect.width);
        }
        if (rect.rect.height != sizeProvider.rect.height)
        {
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sizeProvider.rect.height);
        }
        if (!isEqual(rect.position, transform.position))
        {
            // Only x and y follow this object, and each canvas keeps its own z.
            rect.position = new Vector3(transform.position.x, transform.position.y, rect.position.z);
        }

        if (!rect.gameObject.activeSelf)
        {
            rect.gameObject.SetActive(true);
        }
    }

    bool isEqual(Vector3 src, Vector3 dest)
    {
        // Compares x and y only, so a difference in z alone counts as equal.
        return (src.x == dest.x && src.y == dest.y);
    }
}
