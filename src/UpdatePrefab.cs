using UnityEngine;

/// <summary>
/// Marks a placeholder with the prefab ActualizationChildPrefabs copies into it.
/// </summary>
public class UpdatePrefab : MonoBehaviour
{
    public Transform prefab;

    public Transform getPrefab()
    {
        return prefab;
    }
}
