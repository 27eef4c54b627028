/*
 * Gives events a public method that destroys the whole GameObject this component is on.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour
{
    public void destroy() {
        Destroy(gameObject);
    }
}
