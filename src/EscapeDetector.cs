using UnityEngine;
using UnityEngine.Events;
using System.Linq;
using System.Collections.Generic;

public class EscapeDetector : MonoBehaviour
{
    public static List<EscapeDetector> escapers = new List<EscapeDetector>();
    // The frame whose press was last handled, so a listener beneath one that closed itself in that
    // frame does not hear the same press.
    static int handledFrame = -1;
    public UnityEvent onEscape = new UnityEvent();

    public int invokeOrder;

    void Start()
    {

    }

    void OnEnable()
    {
        escapers.Add(this);
        // Re-sorted on every enable so the last entry has the highest invokeOrder. OrderBy is
        // stable, so on ties the most recently enabled listener stays last.
        escapers = escapers.OrderBy(a => a.invokeOrder).ToList();
    }

    void OnDisable()
    {
        escapers.Remove(this);
    }

    // Update is called once per frame
    void Update()
    {
        // Only that last listener reacts, so one Escape press fires a single handler.
        if (Input.GetKeyDown(KeyCode.Escape) && escapers[escapers.Count - 1] == this && handledFrame != Time.frameCount)
        {
            handledFrame = Time.frameCount;
            onEscape.Invoke();
        }
    }

    void OnDestroy()
    {
        escapers.Remove(this);
    }
}
