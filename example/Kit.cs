using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds scene objects the way a scene file holds them (the example and the tests use it).
/// </summary>
static partial class Kit
{
    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    public static Canvas Canvas(int sortingOrder = 0)
    {
        var canvas = Add<Canvas>("Canvas");
        canvas.sortingOrder = sortingOrder;
        return canvas;
    }

    /// <summary>Registers the stickman prefab a weapon names: the character and its archer body.</summary>
    public static StickmanArcherCharacter StickmanPrefab(string name)
    {
        var root = new GameObject(name);
        Host.AddResource(name, root);
        var body = Go("Archer", root.transform);
        body.AddComponent<StickmanArcherController>();
        body.AddComponent<CharacterDamageReceiver>();
        return root.AddComponent<StickmanArcherCharacter>();
    }

    /// <summary>The hidden player template of a playing scene: the updater, its breakout and the console.</summary>
    public static Transform PlayerTemplate(Transform parent)
    {
        var player = Go("Player", parent, false).transform;
        Add<StickmanUpdater>("Stickman", player);
        var breakout = Add<ObjectBreakout>("Breakout", player.Find("Stickman"));
        breakout.enabled = false;
        Add<DragConsoleController>("Console", player);
        return player;
    }

    /// <summary>Runs frames until the condition holds, at most the given seconds of real time.</summary>
    public static void RunUntil(Func<bool> condition, float seconds = 10f)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.02f) Host.Frame();
    }
}
