/*
 * Calls action with a value moving linearly from range.x to range.y over duration seconds of
 * physics steps, then removes itself after sending range.y. addTweenAction sets every field before
 * Start, which sends range.x first.
 */
using UnityEngine;
using System;
public class TweenActionFixedUpdate : MonoBehaviour
{
	[NonSerialized]
	public Vector2 range;
	private float time = 0f;

	[NonSerialized]
	public float duration;
	public System.Action<float> action;

	void Start ()
	{
		action (range.x);
	}
	public static TweenActionFixedUpdate addTweenAction (GameObject _gameObject, System.Action<float> tweenAction, Vector2 _range, float _duration)
	{
		TweenActionFixedUpdate tween = _gameObject.AddComponent<TweenActionFixedUpdate> ();
		tween.action = tweenAction;
		tween.range = _range;
		tween.duration = _duration;
		return tween;
	}


	void FixedUpdate ()
	{
		time += Time.fixedDeltaTime;
		if (time >= duration) {
			action (range.y);
			Destroy (this);
		} else {
			// For example, with a range of (0, 10) and a duration of 1, after 0.5 seconds this
			// sends 5. A duration of 0 or less sends range.y on the first step.
			action (Mathf.Lerp (range.x, range.y, time / duration)); 
		}
	}
}
