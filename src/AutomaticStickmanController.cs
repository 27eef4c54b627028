using UnityEngine;

// The computer stickman; the statics are the difficulty its shooting uses.
public class AutomaticStickmanController : MonoBehaviour
{
    public static int perfectShotCountMin = 3, perfectShotCountMax = 6;
    public static float shootDelay = 4.5f;
    public StickmanArcherCharacter archer;

    void Awake() {
        if (archer == null)
            archer = GetComponentInChildren<StickmanArcherCharacter>(true);
    }
}
