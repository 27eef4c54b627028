using UnityEngine;

// Spawns a bonus item under itself.
public class ItemSpawnController : MonoBehaviour
{
    public GameObject itemPrefab;

    public void genNewItem() {
        Instantiate(itemPrefab, transform, false).SetActive(true);
    }
}
