/*
 * In the editor, each time the inspector changes, walks the direct children that carry an
 * UpdatePrefab component. When isActualizable is on, it instantiates the prefab that component
 * returns under each child that has no children yet, copying the child's position and rotation
 * and, for UI elements, its anchors and pivot offset. When isActualizable is off, it schedules
 * each such child's own children for destruction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActualizationChildPrefabs : MonoBehaviour
{
	public bool isActualizable = false;

	void Start ()
	{
		
	}

	void OnValidate ()
	{
		if (Application.isEditor == false)
			return;
		
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild (i);
			UpdatePrefab up = child.GetComponent<UpdatePrefab> ();
			if (up != null) {
				if (isActualizable) {
					Transform prefab = up.getPrefab ();
					// Requiring childCount == 0 stops a second copy from being made each time
					// OnValidate runs again.
					if (prefab != null && child.childCount == 0)
						genPrefab (child, prefab);
				} else
					clearChild (child);
			}
		}
	}

	void genPrefab (Transform child, Transform prefabT)
	{
		Transform childG = Instantiate (prefabT, child, false);
		childG.position = child.position;
		childG.rotation = child.rotation;
		foreach (UpdatePrefab up in childG.GetComponents<UpdatePrefab> ()) {
			Destroy (up);
		}
		// The name uses this component's own object name, not the child's name.
		childG.name = "[U] " + prefabT.name + "_" + name;
		childG.localScale = Vector3.one;
		childG.SetSiblingIndex (child.GetSiblingIndex ());

		RectTransform pRT = child.GetComponent<RectTransform> ();

		if (pRT != null) {
			RectTransform gRT = childG.GetComponent<RectTransform> ();
			
			Rect rect = gRT.rect;
			gRT.anchorMin = pRT.anchorMin;
			gRT.anchorMax = pRT.anchorMax;
			gRT.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, rect.width);
			gRT.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, rect.height);


			gRT.position = child.position;
			Vector2 p0 = pRT.pivot;
			Vector2 p1 = gRT.pivot;
			// Shifts by the pivot difference times the scaled size. For example, with a parent
			// pivot of (0.5, 0.5), a copy pivot of (0, 0) and a width of 100 at scale 1, x moves
			// by -50.
			Vector2 p = p1 - p0;

			Vector2 pos = new Vector2 (p.x * gRT.rect.width * gRT.localScale.x, p.y * gRT.rect.height * gRT.localScale.y);
			gRT.localPosition = new Vector2 (gRT.localPosition.x + pos.x, gRT.localPosition.y + pos.y);

		}

	}

	void clearChild (Transform _childT)
	{
		for (int i = 0; i < _childT.childCount; i++) {
			// The 0.2 second delay through a coroutine keeps DestroyImmediate out of the
			// OnValidate call itself.
			StartCoroutine (destroyAfter (0.2f, _childT.GetChild (i).gameObject));
		}
	}



	IEnumerator destroyAfter (float timeout, GameObject go)
	{
		yield return new WaitForSeconds (timeout);
		DestroyImmediate (go);
	}

	

	
}
