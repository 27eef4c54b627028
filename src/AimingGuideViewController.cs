using UnityEngine;

/// <summary>
/// Has no behaviour; Start and Update are left empty.
/// </summary>
public class AimingGuideViewController : MonoBehaviour {
    // Use this for initialization
    void Start() { }

    // Update is called once per frame
    void Update() {

    }
}
