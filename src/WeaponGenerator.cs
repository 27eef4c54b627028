using UnityEngine;

/// <summary>
/// Caches the RectTransform on first read of rectTransform, so later reads skip GetComponent.
/// </summary>
public class WeaponGenerator : MonoBehaviour {
    private RectTransform m_rectTransform;
    public float        angleOffset;
    public RectTransform arrowPrefab;

    public RectTransform rectTransform {
        get {
            if (m_rectTransform == null) {
                m_rectTransform = GetComponent<RectTransform>();
            }

            return m_rectTransform;
        }
    }
}
