using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Filter settings for isInvokable; a non-empty ignore list disables the accept lists.
/// </summary>
public class ColliderCallbackInterface :MonoBehaviour
{

	public string[] ignoreTags ;
	public string[] acceptTags ;
	public Transform[] ignoreTransforms ;
	public Transform[] acceptTransforms ;
	public bool affectToParent;// if its collider has parent, use its parent tag or transform instead of itself's

}
