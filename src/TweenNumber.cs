/*
 * Each frame, moves param toward valueTo and reports it to onParamChanged while duration remains.
 * tweenNumber starts with param equal to valueTo, so nothing moves until setValueTo sets a
 * duration.
 */
using UnityEngine;
public class TweenNumber : MonoBehaviour
{

	public float param;
	public float valueTo;
	public float duration;
	public System.Action<float> onParamChanged;

	public static TweenNumber tweenNumber (GameObject _gameObject, float _param)
	{
		TweenNumber tween = _gameObject.AddComponent<TweenNumber> ();
		tween.param = _param;
		tween.valueTo = _param;
		return tween;
	}

	void Update ()
	{
		float deltatime = Time.deltaTime;
		if (duration > 0) {
			// Each frame covers deltatime/duration of the remaining gap. On the last frame the
			// remaining duration is no more than deltatime, so the fraction clamps to 1 and param
			// lands exactly on valueTo.
			param = Mathf.Lerp (param, valueTo, Mathf.Min (deltatime / duration, 1));
			onParamChanged (param);
			duration -= deltatime;
		}
	}

	void setValueTo (float _valueTo, float _duration = 0)
	{
		// With a non-positive duration, the jump is immediate, and onParamChanged is not called
		// for it.
		if (_duration <= 0) {
			param = _valueTo;
			valueTo = _valueTo;
			duration = 0;
		} else {
			this.valueTo = _valueTo;
			this.duration = _duration;
		}


	}



}
