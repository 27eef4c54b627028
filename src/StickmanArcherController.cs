using UnityEngine;

// The archer part of a stickman: alive or not, and the hits of its arrows.
public class StickmanArcherController : MonoBehaviour
{
    public bool alive = true;
    public ArrowController.ArrowEvent onArrowHit = new ArrowController.ArrowEvent();

    // Stops the current action: the Animator, if any, goes back to idle.
    public void idle() {
        Animator animator = GetComponent<Animator>();
        if (animator != null)
            animator.SetBool("idle", true);
    }
}
