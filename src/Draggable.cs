using UnityEngine;

public class Draggable : MonoBehaviour {
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    void OnMouseDown() {
        if (!this.enabled)
            return;

    }

    void OnMouseDrag() {
        if (!this.enabled)
            return;
        // Needs Camera.main; going through Vector2 drops z, so the dragged object ends at z 0.
        Vector2 Mousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = Mousepos;
    }

    void OnMouseUp() {
        if (!this.enabled)
            return;
    }
}
