/*
 * Bounces an object away once it is hit. beMirror waits one frame plus a zero delay, then detaches
 * the object under the Canvas on the UI layer, drops its arrow and animator, and sets a reflected
 * velocity before removing this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TennisMirror : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    public void beMirror(float force, ArrowController arrowController, Collision2D targetCollision) {
        StartCoroutine(beMirror(0, force, arrowController, targetCollision));
    }

    IEnumerator beMirror(float dur, float speed,ArrowController arrowController, Collision2D targetCollision)
    {
        yield return null;

        yield return new WaitForSeconds(dur);

        // The GameObject is scheduled to go after the arrow's destroyDelay, read before the
        // ArrowController is destroyed.
        Destroy(gameObject, arrowController.destroyDelay);
        Destroy(arrowController);
        Destroy(GetComponent<Animator>());
        transform.SetParent(GetComponentInParent<Canvas>().transform);
        transform.gameObject.layer = LayerMask.NameToLayer("UI");
        Rigidbody2D rig = GetComponent<Rigidbody2D>();
        // The relative velocity is scaled by 0.07 and the gravity scale, then reflected about the
        // first contact normal with its x and y swapped.
        rig.velocity = Vector2.Reflect(targetCollision.relativeVelocity * 0.07f * rig.gravityScale, new Vector2(targetCollision.contacts[0].normal.y, targetCollision.contacts[0].normal.x));
        rig.simulated = true;
        Destroy(this);
    }
}
