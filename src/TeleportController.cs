/*
 * Start adds a new TeleStation to each direct child and keeps them in child index order.
 */
using UnityEngine;

public class TeleportController : MonoBehaviour
{
    TeleStation[] teleStations;

    // Use this for initialization
    void Start()
    {
        teleStations = new TeleStation[transform.childCount];
        for (int i = 0; i < transform.childCount; i++) {
            teleStations[i] = transform.GetChild(i).gameObject.AddComponent<TeleStation>();
        }
    }
}
