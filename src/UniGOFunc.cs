using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Helpers over game objects, their hierarchy and components.
public static class UniGOFunc
{
    // t and its parents up to the root, or up to and including stopAt.
    public static Transform[] getParents(Transform t, Transform stopAt) {
        List<Transform> result = new List<Transform>();
        for (; t != null; t = t.parent) {
            result.Add(t);
            if (t == stopAt)
                break;
        }
        return result.ToArray();
    }

    public static IEnumerator endFrameCoroutine(Action action) {
        yield return new WaitForEndOfFrame();
        action();
    }

    // Adds a T to destination with the serialized fields (public or [SerializeField]) of original.
    public static T CopyComponent<T>(T original, GameObject destination) where T : Component {
        T copy = destination.AddComponent<T>();
        for (Type type = typeof(T); type != typeof(MonoBehaviour); type = type.BaseType) {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false))
                    f.SetValue(copy, f.GetValue(original));
            }
        }
        return copy;
    }

    public static GameObject[] getAllChildren(GameObject gameObject) {
        return gameObject.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
    }

    // The objects' own Collider2D components; without includeInactive, inactive objects are left out.
    public static Collider2D[] getAllCollider2D(GameObject[] objects, bool includeInactive) {
        return objects.Where(o => includeInactive || o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider2D>()).ToArray();
    }
}
