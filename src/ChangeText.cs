/*
 * Wraps a UI Text so callers can replace its string or add an integer to the number it currently
 * shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeText : MonoBehaviour {

	public Text text;

	void Start () {
	
	}

	public void changeText(string str) {
		text.text = str;
	}

	/// <summary>
	/// The text must already hold a plain integer, or int.Parse throws.
	/// </summary>
	public void addValue(int v) {
		text.text = (int.Parse(text.text) + v).ToString();
	}
}
