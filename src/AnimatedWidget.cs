using UnityEngine;

/// <summary>
/// This example script shows how to modify a widget's width and height.
/// </summary>
public class AnimatedWidget : MonoBehaviour
{
	UIWidget widget;

	public float width = 1f;
	public float height = 1f;

	void OnEnable ()
	{
		widget = GetComponent<UIWidget>();
		LateUpdate();
	}

	private void LateUpdate ()
	{
		if (widget != null)
		{
			// Widget sizes are integers: 10.6 becomes 11, while 10.5 rounds to even, 10.
			widget.width = Mathf.RoundToInt(width);
			widget.height = Mathf.RoundToInt(height);
		}
	}
}
