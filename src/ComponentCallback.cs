/*
 * Forwards Unity 2D collision and trigger messages to UnityEvents, passing the receiving
 * GameObject and the collision or collider, but only when ComponentCallbackFunction.isInvokable
 * lets the other collider through. The filter reads the ignore and accept lists inherited from
 * ColliderCallbackInterface. When affectToParent is set, it tests the transforms returned by
 * UniGOFunc.getParents for the collider instead of the collider's transform alone. Any non-empty
 * ignore list puts the filter in ignore mode, where the accept lists are never read.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System;

/// <summary>
/// collide enter exit 2 d.
/// IgnureTag is prior
/// </summary>


public class CollisionCallback2D : ColliderCallbackInterface
{
	public CollisionEvent2D onCollisionEnter2D = new CollisionEvent2D ();
	public CollisionEvent2D onCollisionStay2D = new CollisionEvent2D ();
	public CollisionEvent2D onCollisionExit2D = new CollisionEvent2D ();
	void OnCollisionEnter2D (Collision2D _collider)
	{
		// The other collider of the Collision2D is filtered, not this object's collider.
		if (ComponentCallbackFunction.isInvokable (this, _collider.collider))
			onCollisionEnter2D.Invoke (gameObject, _collider);
	}

	void OnCollisionStay2D (Collision2D _collider)
	{
		if (ComponentCallbackFunction.isInvokable (this, _collider.collider))
			onCollisionStay2D.Invoke (gameObject, _collider);
	}

	void OnCollisionExit2D (Collision2D _collider)
	{
		if (ComponentCallbackFunction.isInvokable (this, _collider.collider))
			onCollisionExit2D.Invoke (gameObject, _collider);
	}

	/// <summary>
	/// Each callback class nests its own UnityEvent subclass, so the two CollisionEvent2D types are
	/// distinct.
	/// </summary>
	public class CollisionEvent2D : UnityEvent<GameObject, Collision2D>
	{

	}
}

public class CollisionEnterExitCallback2D : ColliderCallbackInterface
{
	public CollisionEvent2D onCollisionEnter2D = new CollisionEvent2D ();
	public CollisionEvent2D onCollisionExit2D = new CollisionEvent2D ();
	void OnCollisionEnter2D (Collision2D _collider)
	{
		if (ComponentCallbackFunction.isInvokable (this, _collider.collider))
			onCollisionEnter2D.Invoke (gameObject, _collider);
	}

	void OnCollisionExit2D (Collision2D _collider)
	{
		if (ComponentCallbackFunction.isInvokable (this, _collider.collider))
			onCollisionExit2D.Invoke (gameObject, _collider);
	}
	public class CollisionEvent2D : UnityEvent<GameObject, Collision2D>
	{

	}
}



public static class ComponentCallbackFunction
{
	/// <summary>
	/// There are two modes. With any ignore list set, everything passes except matches. Otherwise,
	/// a match on either accept list passes, and with no lists at all, everything passes. For
	/// example, with ignoreTags {"Enemy"} and acceptTags {"Player"}, a collider tagged "Wall" still
	/// passes because acceptTags is skipped.
	/// </summary>
	public static bool isInvokable (ColliderCallbackInterface _this, Collider2D _collider)
	{
		Transform[] ignoreTransforms = _this.ignoreTransforms;
		Transform[] acceptTransforms = _this.acceptTransforms;
		string[] ignoreTags = _this.ignoreTags;
		string[] acceptTags = _this.acceptTags;

		Transform[] trs;

		if (_this.affectToParent)
			trs = UniGOFunc.getParents (_collider.transform, null);
		else
			trs = new Transform[]{ _collider.transform };

		// Tags are gathered once and used by both modes. Empty tags are dropped.
		string[] colliderTags = getTags (trs);

		if ((ignoreTransforms != null && ignoreTransforms.Length > 0) || (ignoreTags != null && ignoreTags.Length > 0)) {

			// Matching is by reference identity against every transform in trs, so an ignored
			// parent blocks its children when affectToParent is on.
			if (ignoreTransforms != null && ignoreTransforms.Length > 0 && isCollide (ignoreTransforms, trs)) {

				return false;
			}


			if (ignoreTags != null && ignoreTags.Length > 0 && isExist (colliderTags, ignoreTags)) {

				return false;
			}

			return true;

		} else {

			bool acceptTransformExist = (acceptTransforms != null && acceptTransforms.Length > 0);
			bool acceptTagsExist = (acceptTags != null && acceptTags.Length > 0);

			// The accept lists are OR-ed, so a transform match alone is enough even if the tags
			// differ.
			if (acceptTransformExist && isCollide (acceptTransforms, trs)) {
				return true;
			}  
			if (acceptTagsExist && isExist (colliderTags, acceptTags)) {
				return true;
			}  
            //In case not exist attribute at all

            if (!acceptTransformExist && !acceptTagsExist )
            {
                // No filter configured at all, so every collider is accepted.
                return true;
            }
			// At least one accept list exists, but nothing in it matched.
			return false;



		}
	}



	/// <summary>
	/// Used for both ignore and accept lists despite the parameter name. It returns true on the
	/// first shared reference, and false if either array is null.
	/// </summary>
	public static bool isCollide (Transform[] ignoreTransforms, Transform[] _transforms)
	{
		if (ignoreTransforms == null || _transforms == null)
			return false;
		
		foreach (Transform ignoreTransform in ignoreTransforms) {
			foreach (Transform transform in _transforms) {
				if (ignoreTransform == transform)
					return true;
			}
		}
		return false;
	}

	public static string[] getTags (Transform[] _transforms)
	{
		List<string> returnList = new List<string> ();

		foreach (Transform transform in _transforms) {
			// Skipping empty tags keeps them from ever matching in isExist.
			if (transform.tag != null && transform.tag.Length > 0)
				returnList.Add (transform.tag);
		}

		return returnList.ToArray ();
	}

	/// <summary>
	/// Exact, case-sensitive comparison. A null or whitespace-only _str never matches.
	/// </summary>
	public static bool isExist (string _str, Transform[] transforms)
	{
		if (transforms == null || _str == null || _str.Trim ().Length == 0)
			return false;
		
		foreach (Transform transform in transforms) {
			if (transform.tag.Equals (_str))
				return true;
		}

		return false;
	}


	/// <summary>
	/// Blank or null _str returns false, so blank entries in the tag lists never match.
	/// </summary>
	public static bool isExist (string _str, string[] _strs)
	{
		if (_strs == null || _str == null || _str.Trim ().Length == 0)
			return false;

		foreach (string str in _strs) {
			if (str.Equals (_str))
				return true;
		}

		return false;
	}

	/// <summary>
	/// True if any tag in matches appears in _strs, which makes the tag test an OR over the
	/// collider's transforms.
	/// </summary>
	public static bool isExist (string[] matches, string[] _strs)
	{
		foreach (string match in matches) {
			if (isExist (match, _strs))
				return true;
		}

		return false;
	}


}


/// <summary>
/// trigger enter exit 2 d.
/// IgnureTag is prior
/// </summary>
public class TriggerCallback2D : ColliderCallbackInterface
{
	public TriggerEvent2D onTriggerEnter2D = new TriggerEvent2D ();
	public TriggerEvent2D onTriggerStay2D = new TriggerEvent2D ();
	public TriggerEvent2D onTriggerExit2D = new TriggerEvent2D ();

	/// <summary>
	/// Trigger variants receive the Collider2D directly, so no .collider lookup is needed.
	/// </summary>
	void OnTriggerEnter2D (Collider2D _collider)
	{
		if (ComponentCallbackFunction.isInvokable (this, _collider))
			onTriggerEnter2D.Invoke (gameObject, _collider);
	}

	void OnTriggerStay2D (Collider2D _collider)
	{
		if (ComponentCallbackFunction.isInvokable (this, _collider))
			onTriggerStay2D.Invoke (gameObject, _collider);
	}

	void OnTriggerExit2D (Collider2D _collider)
	{
		if (ComponentCallbackFunction.isInvokable (this, _collider))
			onTriggerExit2D.Invoke (gameObject, _collider);
	}

	public class TriggerEvent2D : UnityEvent<GameObject, Collider2D>
	{

	}
}

/// <summary>
/// trigger enter exit 2 d.
/// IgnureTag is prior
/// </summary>
public class TriggerEnterExitCallback2D : ColliderCallbackInterface
{
	public TriggerEvent2D onTriggerEnter2D = new TriggerEvent2D ();
	public TriggerEvent2D onTriggerExit2D = new TriggerEvent2D ();

	void OnTriggerEnter2D (Collider2D _collider)
	{
		if (ComponentCallbackFunction.isInvokable (this, _collider))
			onTriggerEnter2D.Invoke (gameObject, _collider);
	}

	void OnTriggerExit2D (Collider2D _collider)
	{
		if (ComponentCallbackFunction.isInvokable (this, _collider))
			onTriggerExit2D.Invoke (gameObject, _collider);
	}

	public class TriggerEvent2D : UnityEvent<GameObject, Collider2D>
	{

	}
}
