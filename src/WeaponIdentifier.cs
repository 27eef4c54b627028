/*
 * Attaches one serialized integer identifier to whatever GameObject carries this component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WeaponIdentifier : MonoBehaviour {
    public int identifier;
}
