/*
 * Each frame, the object moves toward points or back to its start with MoveTowards; on arrival,
 * pingPong turns it around, loop jumps it back to the start, and any other loopType stops it.
 */
using UnityEngine;

// Moves from its start position to points and back at speed units per second of game time.
public class MovableObject : MonoBehaviour
{
    public float speed;
    public iTween.LoopType loopType;
    public Transform points;
    private Vector3 origin;
    private bool toPoint = true;
    private bool moving = true;

    void Start() {
        origin = transform.position;
    }

    void Update() {
        if (!moving)
            return;
        Vector3 target = toPoint ? points.position : origin;
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        // MoveTowards lands exactly on the target once it is within one step, so this equality
        // test is reached.
        if (transform.position != target)
            return;
        if (loopType == iTween.LoopType.pingPong)
            toPoint = !toPoint;
        else if (loopType == iTween.LoopType.loop)
            transform.position = origin;
        else
            moving = false;
    }

    public void stopMove() {
        moving = false;
    }
}
