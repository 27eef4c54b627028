using UnityEngine;
using UnityEngine.Events;

// The player's aiming console; passes on its archer's death.
public class DragConsoleController : MonoBehaviour
{
    public StickmanArcherCharacter archerCharacter;
    public bool showGuide;
    public UnityEvent onDie = new UnityEvent();

    void Start() {
        // The StickmanUpdater beside this console spawns the character in its Awake.
        if (archerCharacter == null)
            archerCharacter = transform.parent.GetComponentInChildren<StickmanArcherCharacter>(true);
        archerCharacter.onDie.AddListener(() => onDie.Invoke());
    }
}
