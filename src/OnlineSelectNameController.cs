/*
 * Name-entry popup: startPopup opens it with one callback, and OK passes the typed text to that
 * callback and closes it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OnlineSelectNameController : MonoBehaviour
{
	public Text inputField;

	public InputEvent onOKButton = new InputEvent();
	[Serializable]
	public class InputEvent:UnityEvent<string>{}

	void Start ()
	{
		// Focuses the field so typing works without tapping it first.
		inputField.GetComponent<InputField>().Select();
		inputField.GetComponent<InputField>().ActivateInputField();
	}

	public void OK()
	{
		// Blank or all-whitespace input is ignored, but accepted text is passed on untrimmed.
		if(inputField.text.Trim().Length == 0)
		{
			return;
		}
		onOKButton.Invoke (inputField.text);
	}

	public void startPopup(Action<string> action)
	{
		show ();

		// The listener an earlier startPopup added is replaced, so OK runs only this action.
		onOKButton.RemoveAllListeners ();
		onOKButton.AddListener ((string obj)=>
			{
				action(obj);
				hide();
			});
	}

	public void show()
	{
		gameObject.SetActive(true);
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}

	
}
