using UnityEngine;

/// <summary>
/// Caches the RectTransform on first read of bin, so later reads skip the GetComponent lookup.
/// </summary>
public class WeaponGenerator : MonoBehaviour {
    private RectTransform m_Bin;
    public float        angleOffset;
    public RectTransform arrowPrefab;

    public RectTransform bin {
        get {
            if (m_Bin == null) {
                m_Bin = GetComponent<RectTransform>();
            }

            return m_Bin;
        }
    }
}
