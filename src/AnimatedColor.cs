using UnityEngine;

/// <summary>
/// This example script shows how to modify a widget's color.
/// </summary>

[RequireComponent(typeof(UIWidget))]
public class AnimatedColor : MonoBehaviour
{
	private UIWidget widget;

	public Color color = Color.white;

	void OnEnable ()
	{
		widget = GetComponent<UIWidget>();
		LateUpdate();
	}

	/// <summary>
	/// RequireComponent guarantees a widget, so LateUpdate needs no null check.
	/// </summary>
	private void LateUpdate ()
	{ widget.color = color; }
}
