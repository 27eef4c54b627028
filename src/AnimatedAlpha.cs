using UnityEngine;

/// <summary>
/// This example script shows how to modify a widget's alpha.
/// </summary>
public class AnimatedAlpha : MonoBehaviour
{
    private UIWidget widget;
    private UIPanel panel;

    [Range(0f, 1f)]
    public float alpha = 1f;

    void OnEnable()
    {
        widget = GetComponent<UIWidget>();
        panel = GetComponent<UIPanel>();
        LateUpdate();
    }

    /// <summary>
    /// Runs after animation evaluates, so the animated value reaches widget and panel that same
    /// frame.
    /// </summary>
    private void LateUpdate()
    {
        if (widget != null) widget.alpha = alpha;
        if (panel != null) panel.alpha = alpha;
    }
}
