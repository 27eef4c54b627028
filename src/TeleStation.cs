/*
 * Caches the TeleportController on its parent in Awake; its trigger callbacks have empty bodies
 * and do nothing on contact.
 */
using UnityEngine;

public class TeleStation : MonoBehaviour
{
    TeleportController controller;
    
    // Use this for initialization
    void Awake()
    {
        controller = transform.parent.GetComponent<TeleportController>();
    }

    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter2D(Collider2D collision) {
        
    }
    void OnTriggerStay2D(Collider2D collision) {

    }
    void OnTriggerExit2D(Collider2D collision) {

    }
}
