using UnityEngine;
using UnityEngine.Events;

// A bomb: on its first collision its explosion child goes off and the bomb is removed.
public class BoomController : MonoBehaviour
{
    public UnityEvent onExplode = new UnityEvent();
    private bool exploded;

    void OnCollisionEnter2D(Collision2D collision) {
        if (exploded)
            return;
        exploded = true;
        // The explosion is taken out of the bomb so it outlives it.
        ExplodeBehavior explosion = GetComponentInChildren<ExplodeBehavior>(true);
        explosion.transform.SetParent(transform.parent, true);
        explosion.gameObject.SetActive(true);
        onExplode.Invoke();
        Destroy(gameObject);
    }
}
