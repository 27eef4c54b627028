using UnityEngine;

// Disabled in the prefab; enabling it breaks the body apart by removing the joints under its parent.
public class ObjectBreakout : MonoBehaviour
{
    void OnEnable() {
        Transform body = transform.parent != null ? transform.parent : transform;
        foreach (Joint2D joint in body.GetComponentsInChildren<Joint2D>(true))
            Destroy(joint);
    }
}
