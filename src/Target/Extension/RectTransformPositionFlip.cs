/*
 * Mirrors UI elements left to right. flipAllRectTransforms passes each element of the
 * inspector-assigned array to flipPosition, which reflects the anchors and pivot across the
 * horizontal center, restores the element's captured size, and then negates its horizontal
 * position.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Target.Extension
{
    /// <summary>
    /// RectTransform의 정보를 참조해서 회전시킵니다. RectTransform에만 부착해 주시기 바랍니다.
    /// </summary>
    public class RectTransformPositionFlip : MonoBehaviour
    {
        public RectTransform[] rectTransforms;

        private void Awake()
        {
            
        }

        /// <summary>
        /// 게임오브젝트의 좌우를 뒤집어줍니다. 버튼 이미지를 뒤집을때 사용합니다.
        /// </summary>
        public void flipAllRectTransforms()
        {
            foreach (RectTransform rt in rectTransforms)
            {
                flipPosition(rt);
            }
        }

        public void flipPosition(RectTransform flippingRectTransform)
        {
            Vector2 anchorMin = flippingRectTransform.anchorMin;
            Vector2 anchorMax = flippingRectTransform.anchorMax;
            Vector2 pivot = flippingRectTransform.pivot;

            Vector2 position = flippingRectTransform.anchoredPosition;
            // The rect size is read before the anchors change, because moving the anchors would
            // otherwise change the width that the same sizeDelta produces.
            Vector2 size = flippingRectTransform.rect.size;

            flippingRectTransform.anchorMin = new Vector2(1 - anchorMin.x, anchorMin.y);
            flippingRectTransform.anchorMax = new Vector2(1 - anchorMax.x, anchorMax.y);
            // Pivot x is mirrored as well, so 0.25 becomes 0.75 and the element's reference point
            // moves to the matching side.
            flippingRectTransform.pivot = new Vector2(1 - pivot.x, pivot.y);
            flippingRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
            flippingRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);

            RectTransform parentRectTransform = flippingRectTransform.parent.GetComponent<RectTransform>();
            if (parentRectTransform != null)
            {
                // Negating anchoredPosition.x mirrors the offset measured from the now-mirrored
                // anchors.
                flippingRectTransform.anchoredPosition = new Vector2(-position.x, position.y);
            }
            else
            {
                flippingRectTransform.localPosition = new Vector3(-flippingRectTransform.localPosition.x, flippingRectTransform.localPosition.y, flippingRectTransform.localPosition.z);
            }
        }
    }
}
