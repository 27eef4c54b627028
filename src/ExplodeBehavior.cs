/*
 * Sets off a one-shot blast when it starts. Start moves the object under the nearest parent
 * Canvas, schedules its destruction after 0.3 seconds, and runs the overlap test once in that same
 * call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplodeBehavior : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        transform.SetParent(GetComponentInParent<Canvas>().transform);
        StartCoroutine(destroy(0.3f));

        calculateExplosion();
    }

    bool calculateExplosion()
    {
        bool isHit = false;

        CircleCollider2D circle = transform.Find("Physic").GetComponent<CircleCollider2D>();
        // The circle's offset is local to its own transform, so it is converted to world space,
        // and the radius is scaled by the x of lossyScale; for example, radius 2 at lossyScale.x
        // 1.5 tests 3 world units.
        Vector2 position = circle.transform.TransformPoint(circle.offset);
        float radius = circle.radius * circle.transform.lossyScale.x;
        Collider2D[] collider2Ds = Physics2D.OverlapCircleAll(position, radius);

        // One receiver can own several overlapping colliders, so this list makes sure each
        // receiver is invoked only once per blast.
        List<CharacterDamageReceiver> receiveds = new List<CharacterDamageReceiver>();
        foreach (Collider2D col in collider2Ds) {
            CharacterDamageReceiver reciver = col.GetComponentInParent<CharacterDamageReceiver>();
            if (reciver != null && !receiveds.Contains(reciver)) {
                reciver.onBeHit.Invoke(67f, null);
                isHit = true;
                receiveds.Add(reciver);
            }
        }
        return isHit;
    }

    IEnumerator destroy(float dur)
    {
        yield return new WaitForSeconds(dur);
        Destroy(gameObject);
    }
}
