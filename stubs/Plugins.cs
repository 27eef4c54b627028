// Stand-ins for plug-ins no registry serves: NGUI's UIWidget and UIPanel, and iTween's shake.
using UnityEngine;

// Stand-in for NGUI's widget: only the values the scripts set.
public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
    public Color color = Color.white;
    public int width = 100, height = 100;
}

// Stand-in for NGUI's panel.
public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

// Stand-in for iTween: ShakePosition moves the local position randomly around its start, then puts it back.
public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }

    [System.NonSerialized] Vector3 amount, start;
    [System.NonSerialized] float time, elapsed;

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        iTween t = target.AddComponent<iTween>();
        t.amount = amount;
        t.time = time;
        t.start = target.transform.localPosition;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed >= time)
        {
            Destroy(this);
            return;
        }
        transform.localPosition = start + new Vector3(Random.Range(-amount.x, amount.x), Random.Range(-amount.y, amount.y), Random.Range(-amount.z, amount.z));
    }

    void OnDestroy()
    {
        transform.localPosition = start;
    }
}
