using UnityEngine;

// Holds the computer stickman, spawning it from stickmanPrefab at Start when it has none.
public class AutomaticSpawnController : MonoBehaviour
{
    public AutomaticStickmanController stickmanPrefab;
    public bool forGuide;
    public bool isStickmanMove;
    private Transform stickman;
    private Vector3 originPosition;
    private bool superHealthGiven;

    void Start() {
        AutomaticStickmanController held = GetComponentInChildren<AutomaticStickmanController>();
        if (held == null && stickmanPrefab != null)
            held = Instantiate(stickmanPrefab, transform, false);
        if (held != null) {
            stickman = held.transform;
            originPosition = stickman.localPosition;
        }
    }

    // The stickman object goes back to where it stood at Start (it stays after its controller goes).
    public void setOriginPosition() {
        if (stickman != null)
            stickman.localPosition = originPosition;
    }

    // Doubles the stickman's health once; false when there is none or it was already given.
    public bool superHealth() {
        AutomaticStickmanController held = GetComponentInChildren<AutomaticStickmanController>();
        if (held == null || superHealthGiven)
            return false;
        held.archer.health *= 2;
        superHealthGiven = true;
        return true;
    }
}
