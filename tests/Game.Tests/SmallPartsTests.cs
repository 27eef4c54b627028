/*
 * Tests small components one by one: collider fitters, world-space canvas scaling, rect flipping,
 * right-hand detection, escape handling, dragging, delays, counting labels, tweens, animated
 * widget values, editor placeholders, typed and order-keyed preferences, player name and id, and
 * scene loading. Each test builds only the objects it needs with Kit and drives them with
 * Host.Frame, Host.Run and Host.Press. xUnit makes a new instance per test, so the constructor's
 * Kit.Reset runs before each one. Some tests set Time.timeScale to 0 to show that a component runs
 * on real time.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using Target.Extension;
using UnityEngine;
using UnityEngine.UI;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;
using Xunit;

public class SmallPartsTests
{
    public SmallPartsTests() { Kit.Reset(); }

    /// <summary>
    /// Unity's Vector3 == allows a tiny difference, so results such as a 0.75 pivot pass. Vector2
    /// arguments convert to Vector3 with z = 0.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True(expected == actual, "expected " + expected + ", got " + actual); }

    /// <summary>
    /// The cast needs Kit.Go to give the object a RectTransform, or it throws.
    /// </summary>
    static RectTransform Rect(string name, Transform parent, Vector2 size, Vector2 pivot)
    {
        var rt = (RectTransform)Kit.Go(name, parent).transform;
        rt.pivot = pivot;
        rt.sizeDelta = size;
        return rt;
    }

    [Fact]
    public void ColliderFittersMatchTheirRectAtAwakeAndWhenItIsResized()
    {
        var canvas = Kit.Canvas().transform;
        // With pivot zero, the box's offset is half its size from the corner: (50, 25) for 100×50.
        // The capsule lies horizontal because it is wider than tall. The circle takes half the
        // smaller side as radius, 40 / 2 = 20, centred at (50, 20).
        var boxRect = Rect("Box", canvas, new Vector2(100, 50), Vector2.zero);
        var capsuleRect = Rect("Capsule", canvas, new Vector2(100, 40), new Vector2(0.5f, 0.5f));
        var circleRect = Rect("Circle", canvas, new Vector2(100, 40), Vector2.zero);
        boxRect.gameObject.AddComponent<BoxColliderFitter>();
        capsuleRect.gameObject.AddComponent<CapsuleColliderFitter>();
        circleRect.gameObject.AddComponent<CircleColliderFitter>();
        var box = boxRect.GetComponent<BoxCollider2D>();
        var capsule = capsuleRect.GetComponent<CapsuleCollider2D>();
        var circle = circleRect.GetComponent<CircleCollider2D>();

        Near(new Vector2(50, 25), box.offset);
        Near(new Vector2(100, 50), box.size);
        Assert.Equal(CapsuleDirection2D.Horizontal, capsule.direction);
        Near(new Vector2(100, 40), capsule.size);
        Near(new Vector2(50, 20), circle.offset);
        Assert.Equal(20f, circle.radius);

        // Resizing refits without a frame. The box gets offset (100, 40) for 200×80, the capsule
        // turns vertical at 40×100, and the circle takes radius 15 from its 30-wide side.
        boxRect.sizeDelta = new Vector2(200, 80);
        capsuleRect.sizeDelta = new Vector2(40, 100);
        circleRect.sizeDelta = new Vector2(30, 80);

        Near(new Vector2(100, 40), box.offset);
        Near(new Vector2(200, 80), box.size);
        Assert.Equal(CapsuleDirection2D.Vertical, capsule.direction);
        Near(new Vector2(40, 100), capsule.size);
        Near(new Vector2(15, 40), circle.offset);
        Assert.Equal(15f, circle.radius);
    }

    [Fact]
    public void FittersReuseTheSceneCollidersAndASquareCapsuleStandsUpright()
    {
        // Colliders already on the object are reused, not added again. A 60×60 capsule is set
        // Vertical even though it started Horizontal, so a square counts as upright.
        var rect = Rect("Target", Kit.Canvas().transform, new Vector2(60, 60), new Vector2(0.5f, 0.5f));
        var capsule = rect.gameObject.AddComponent<CapsuleCollider2D>();
        capsule.direction = CapsuleDirection2D.Horizontal;
        rect.gameObject.AddComponent<CapsuleColliderFitter>();
        var box = rect.gameObject.AddComponent<BoxCollider2D>();
        rect.gameObject.AddComponent<BoxColliderFitter>();

        Assert.Single(rect.GetComponents<CapsuleCollider2D>());
        Assert.Single(rect.GetComponents<BoxCollider2D>());
        Assert.Equal(CapsuleDirection2D.Vertical, capsule.direction);
        Near(new Vector2(60, 60), capsule.size);
        Near(new Vector2(60, 60), box.size);
    }

    [Fact]
    public void WorldCanvasesTakeTheProvidersSizeScaleAndPlace()
    {
        // The parentless board gives size 300×200, scale 0.01 and position (2, 3). The canvas
        // takes that size, scale and x and y but keeps its own z of 5. The canvas starts off and
        // is switched on after the frame.
        var board = Rect("Board", null, new Vector2(300, 200), new Vector2(0.5f, 0.5f));
        board.localScale = new Vector3(0.01f, 0.01f, 1);
        board.position = new Vector3(2, 3, 0);
        var canvas = Kit.Go("World Canvas", null, false).AddComponent<Canvas>();
        canvas.transform.position = new Vector3(0, 0, 5);
        board.gameObject.AddComponent<CanvasWorldSpaceScaler>().canvas = new[] { canvas };

        Host.Frame();

        var rt = (RectTransform)canvas.transform;
        Assert.True(canvas.gameObject.activeSelf);
        Near(new Vector2(300, 200), rt.rect.size);
        Near(new Vector3(0.01f, 0.01f, 1), rt.localScale);
        Near(new Vector3(2, 3, 5), rt.position);
    }

    [Fact]
    public void TheScalerActsOnlyAfterTheProviderChanged()
    {
        // After the first frame the scaler clears board.hasChanged. Resizing only the canvas is
        // left alone, since the board did not change. Moving the board refits the canvas to
        // 300×200 at the new place and clears hasChanged again.
        var board = Rect("Board", null, new Vector2(300, 200), new Vector2(0.5f, 0.5f));
        var canvas = Kit.Add<Canvas>("World Canvas");
        board.gameObject.AddComponent<CanvasWorldSpaceScaler>().canvas = new[] { canvas };
        var rt = (RectTransform)canvas.transform;
        Host.Frame();
        Assert.False(board.hasChanged);

        rt.sizeDelta = new Vector2(50, 50);
        Host.Frame();
        Near(new Vector2(50, 50), rt.rect.size);

        board.position = new Vector3(4, 1, 0);
        Host.Frame();
        Near(new Vector2(300, 200), rt.rect.size);
        Near(new Vector3(4, 1, 0), rt.position);
        Assert.False(board.hasChanged);
    }

    [Fact]
    public void FlipMirrorsAButtonAcrossItsCanvas()
    {
        // The button is anchored bottom-left at (40, 30) with pivot x 0.25. Flipping moves the
        // anchors' x from 0 to 1, the pivot's x from 0.25 to 0.75 and the anchored x from 40 to
        // −40, keeping the size, so the local x becomes the negative of the old one.
        var canvas = Rect("Canvas", null, new Vector2(1080, 1920), new Vector2(0.5f, 0.5f));
        var button = Rect("Fire", canvas, new Vector2(100, 50), new Vector2(0.25f, 0.5f));
        button.anchorMin = button.anchorMax = Vector2.zero;
        button.anchoredPosition = new Vector2(40, 30);
        float x = button.localPosition.x;
        var flip = canvas.gameObject.AddComponent<RectTransformPositionFlip>();
        flip.rectTransforms = new[] { button };

        flip.flipAllRectTransforms();

        Near(new Vector2(1, 0), button.anchorMin);
        Near(new Vector2(1, 0), button.anchorMax);
        Near(new Vector2(0.75f, 0.5f), button.pivot);
        Near(new Vector2(100, 50), button.rect.size);
        Near(new Vector2(-40, 30), button.anchoredPosition);
        Assert.Equal(-x, button.localPosition.x, 3);
    }

    [Fact]
    public void AnElementUnderAPlainTransformIsMirroredByItsLocalX()
    {
        // Under a plain Transform the flip negates the local x (3 → −3) and mirrors the pivot's x
        // (0.2 → 0.8), keeping y, z and size.
        var world = new GameObject("World").transform;
        var sign = Rect("Sign", world, new Vector2(100, 50), new Vector2(0.2f, 0.5f));
        sign.localPosition = new Vector3(3, 1, 2);
        var flip = world.gameObject.AddComponent<RectTransformPositionFlip>();
        flip.rectTransforms = new[] { sign };

        flip.flipAllRectTransforms();

        Near(new Vector3(-3, 1, 2), sign.localPosition);
        Near(new Vector2(0.8f, 0.5f), sign.pivot);
        Near(new Vector2(100, 50), sign.rect.size);
    }

    [Fact]
    public void RightHandCallbackFiresOnlyForARightHandedPlayer()
    {
        // After one frame the detector component has removed itself while its object remains. The
        // controls come on without the left-hand preference and stay off once GP.leftHand is set.
        GameObject Scene()
        {
            var controls = Kit.Go("Right Hand Controls", null, false);
            var detector = Kit.Go("Hand Detector", null, false);
            detector.AddComponent<RightHandDetectCallback>().onRightHand.AddListener(() => controls.SetActive(true));
            detector.SetActive(true);
            Host.Frame();
            Assert.Null(detector.GetComponent<RightHandDetectCallback>());
            Assert.True(detector != null);
            return controls;
        }

        Assert.True(Scene().activeSelf);
        new GameBooleanPreference("GP.leftHand").setValue(true);
        Assert.False(Scene().activeSelf);
    }

    [Fact]
    public void EscapeClosesOnlyTheTopPopup()
    {
        // The popup's object comes first, so its Update runs before the menu's: when it closes
        // itself, the menu beneath must not hear the same press.
        int menuEscapes = 0;
        var popup = Kit.Go("Popup", null, false);
        Kit.Add<EscapeDetector>("Menu").onEscape.AddListener(() => menuEscapes++);
        var popupEscape = popup.AddComponent<EscapeDetector>();
        popupEscape.invokeOrder = 1;
        popupEscape.onEscape.AddListener(() => popup.SetActive(false));
        popup.SetActive(true);

        // The first press reaches only the popup. The second, with the popup off, reaches the
        // menu.
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.False(popup.activeSelf);
        Assert.Equal(0, menuEscapes);

        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.Equal(1, menuEscapes);
    }

    [Fact]
    public void TheHighestInvokeOrderHearsEscapeAndTiesGoToTheLastEnabled()
    {
        // Each press reaches one listener: the highest invokeOrder wins, and among equal orders
        // the one enabled last wins. With last disabled, first (5) wins even though low is
        // re-enabled afterwards with 2. Once first is destroyed, low hears the press.
        var heard = new List<string>();
        EscapeDetector Listener(string name, int order)
        {
            var go = Kit.Go(name, null, false);
            var e = go.AddComponent<EscapeDetector>();
            e.invokeOrder = order;
            e.onEscape.AddListener(() => heard.Add(name));
            go.SetActive(true);
            return e;
        }
        void Escape() { Host.Press(KeyCode.Escape); Host.Frame(); }
        var low = Listener("low", 2);
        var first = Listener("first", 5);
        var last = Listener("last", 5);
        Escape();
        Assert.Equal(new[] { "last" }, heard);

        last.enabled = false;
        low.gameObject.SetActive(false);
        low.gameObject.SetActive(true);
        Escape();
        Assert.Equal(new[] { "last", "first" }, heard);

        Object.Destroy(first.gameObject);
        Host.Frame();
        Escape();
        Assert.Equal(new[] { "last", "first", "low" }, heard);
    }

    [Fact]
    public void DraggableFollowsTheMouseThroughTheMainCamera()
    {
        // With the camera at (5, 0, −10), a drag with the mouse at (732, 1344) moves the bow to
        // (6, 2, 0). Its z becomes 0 rather than its starting 3. A disabled Draggable ignores the
        // drag message and stays put.
        var camera = Kit.Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(5, 0, -10);
        var bow = new GameObject("Bow").AddComponent<Draggable>();
        bow.transform.position = new Vector3(0, 0, 3);
        Host.Frame();

        Host.mousePosition = new Vector3(540 + 192, 960 + 384, 0);
        bow.SendMessage("OnMouseDrag");
        Near(new Vector3(6, 2, 0), bow.transform.position);

        bow.enabled = false;
        Host.mousePosition = Vector3.zero;
        bow.SendMessage("OnMouseDrag");
        Near(new Vector3(6, 2, 0), bow.transform.position);
    }

    [Fact]
    public void DelayCallbackFiresAfterItsRealTimeEvenWhilePausedAndDestroyerRemovesTheToast()
    {
        // Time.timeScale is 0, yet the 1 s delay fires between 0.9 and 1.1 s of run time, and its
        // listener, the Destroyer, removes the whole toast.
        var toast = Kit.Go("Toast", null, false);
        var destroyer = toast.AddComponent<Destroyer>();
        var delay = toast.AddComponent<DelayCallback>();
        delay.time = 1f;
        delay.onTimeFinished.AddListener(destroyer.destroy);
        toast.SetActive(true);
        Time.timeScale = 0;

        Host.Run(0.9f);
        Assert.True(toast != null);
        Host.Run(0.2f);
        Assert.True(toast == null);
    }

    [Fact]
    public void DelayCallbackFiresOnceAndRemovesOnlyItself()
    {
        // Over 2 s a 0.5 s delay fires once and then removes only its own component; the Timer
        // object remains.
        int fired = 0;
        var timer = Kit.Add<DelayCallback>("Timer");
        timer.time = 0.5f;
        timer.onTimeFinished.AddListener(() => fired++);
        Host.Run(2f);

        Assert.Equal(1, fired);
        Assert.True(timer == null);
        Assert.True(GameObject.Find("Timer") != null);
    }

    [Fact]
    public void ChangeTextSetsAndAddsAndTheCoinLabelCountsToTheNewTotal()
    {
        // changeText replaces the text, and addValue adds to the number it holds: 7 + 5 = 12.
        var label = Kit.Label("Score", null, "0");
        var change = label.gameObject.AddComponent<ChangeText>();
        change.text = label;
        change.changeText("7");
        change.addValue(5);
        Assert.Equal("12", label.text);

        GamePref.addCoin(50);
        var coins = Kit.Go("Coins", null, false);
        Kit.Label("Label", coins.transform).gameObject.AddComponent<TextValueCountTo>();
        var coinView = coins.AddComponent<CoinController>();
        coins.SetActive(true);
        Host.Frame();
        var coinLabel = coins.GetComponentInChildren<Text>();
        Assert.Equal("50", coinLabel.text);

        // updateUI(0, 0.5f) counts toward the new total of 150. After 0.25 s the label lies
        // strictly between 50 and 150, and after 0.55 s it reads 150.
        GamePref.addCoin(100);
        coinView.updateUI(0, 0.5f);
        Host.Run(0.25f);
        Assert.InRange(int.Parse(coinLabel.text), 51, 149);
        Host.Run(0.3f);
        Assert.Equal("150", coinLabel.text);
    }

    [Fact]
    public void CountingWaitsItsRealTimeDelayAndRunsWhilePaused()
    {
        var label = Kit.Label("Best", null, "10");
        var counter = label.gameObject.AddComponent<TextValueCountTo>();
        Host.Frame();
        Time.timeScale = 0;

        // Time.timeScale is 0. The label still reads 10 at 0.4 s, so counting has not begun, and
        // reads 40 by 0.8 s, so the wait and the count both run on real time.
        counter.newValueTo(40, 0.2f, 0.5f);
        Host.Run(0.4f);
        Assert.Equal("10", label.text);
        Host.Run(0.4f);
        Assert.Equal("40", label.text);
    }

    [Fact]
    public void TweensDriveTheirValueToTheEnd()
    {
        var bar = Kit.Go("Bar");
        var steps = new List<float>();
        // The fixed-update tween reports 0 to 10 through steps over 1 s, and the TweenNumber
        // counts the label from 0 to 10 over the same time. Both are near 5 at half time. By 1.1 s
        // steps starts at 0, ends exactly at 10 and never falls, the tween component is gone, and
        // param rests at 10.
        TweenActionFixedUpdate.addTweenAction(bar, steps.Add, new Vector2(0, 10), 1f);
        var label = Kit.Label("Number", null, "0");
        var number = TweenNumber.tweenNumber(label.gameObject, 0);
        number.onParamChanged = v => label.text = Mathf.RoundToInt(v).ToString();
        number.valueTo = 10;
        number.duration = 1f;

        Host.Run(0.5f);
        Assert.InRange(number.param, 4f, 6f);
        Assert.InRange(steps[steps.Count - 1], 4f, 6f);
        Host.Run(0.6f);

        Assert.Equal(0f, steps[0]);
        Assert.Equal(10f, steps[steps.Count - 1]);
        for (int i = 1; i < steps.Count; i++) Assert.True(steps[i] >= steps[i - 1]);
        Assert.Null(bar.GetComponent<TweenActionFixedUpdate>());
        Assert.Equal(10f, number.param);
        Assert.Equal("10", label.text);
        // Once finished, neither tween calls back: no new steps arrive and the replaced
        // onParamChanged never runs.
        int count = steps.Count;
        number.onParamChanged = v => label.text = "moved";
        Host.Run(0.2f);
        Assert.Equal(count, steps.Count);
        Assert.Equal("10", label.text);
    }

    [Fact]
    public void AZeroLengthTweenJumpsToItsEnd()
    {
        var steps = new List<float>();
        // A zero duration reports the start and the end once each, 3 then 8, and removes the
        // tween.
        var tween = TweenActionFixedUpdate.addTweenAction(Kit.Go("Bar"), steps.Add, new Vector2(3, 8), 0f);
        Host.Run(0.1f);

        Assert.Equal(new[] { 3f, 8f }, steps);
        Assert.True(tween == null);
    }

    [Fact]
    public void AnimatedAlphaColourAndSizeReachTheWidget()
    {
        // Values set before activation reach both the widget and the panel when the object is
        // switched on. Sizes round to whole pixels: 10.6 becomes 11 and 20.4 becomes 20. Later
        // changes arrive on the next frame.
        var go = Kit.Go("Badge", null, false);
        var widget = go.AddComponent<UIWidget>();
        var panel = go.AddComponent<UIPanel>();
        var alpha = go.AddComponent<AnimatedAlpha>();
        var color = go.AddComponent<AnimatedColor>();
        var size = go.AddComponent<AnimatedWidget>();
        alpha.alpha = 0.5f;
        size.width = 10.6f;
        size.height = 20.4f;
        go.SetActive(true);
        Assert.Equal(0.5f, widget.alpha);
        Assert.Equal(0.5f, panel.alpha);
        Assert.Equal(11, widget.width);
        Assert.Equal(20, widget.height);

        alpha.alpha = 0.2f;
        color.color = new Color(1, 0, 0, 1);
        size.width = 64;
        Host.Frame();
        Assert.Equal(0.2f, widget.alpha);
        Assert.Equal(0.2f, panel.alpha);
        Assert.Equal(new Color(1, 0, 0, 1), widget.color);
        Assert.Equal(64, widget.width);
    }

    [Fact]
    public void AnimatedAlphaReachesAPanelWithoutAWidget()
    {
        // The alpha also reaches a UIPanel that has no UIWidget beside it.
        var go = Kit.Go("Panel");
        var panel = go.AddComponent<UIPanel>();
        var alpha = go.AddComponent<AnimatedAlpha>();
        alpha.alpha = 0.3f;
        Host.Frame();
        Assert.Equal(0.3f, panel.alpha);
    }

    /// <summary>
    /// Registers a Coin prefab (40×20, pivot zero, carrying its own UpdatePrefab and an Amount
    /// label). Shop holds a Slot at (100, 50) whose UpdatePrefab points at the prefab, and a Plain
    /// child holding Keep with no UpdatePrefab. The filler is added to Shop.
    /// </summary>
    static (ActualizationChildPrefabs, Transform, Transform) PlaceholderScene()
    {
        var prefab = new GameObject("Coin");
        Host.AddResource("Coin", prefab);
        prefab.AddComponent<RectTransform>();
        ((RectTransform)prefab.transform).sizeDelta = new Vector2(40, 20);
        ((RectTransform)prefab.transform).pivot = Vector2.zero;
        prefab.AddComponent<UpdatePrefab>();
        Kit.Label("Amount", prefab.transform, "100");
        var shop = Kit.Go("Shop", Kit.Canvas().transform);
        var slot = Kit.Go("Slot", shop.transform);
        slot.AddComponent<UpdatePrefab>().prefab = prefab.transform;
        ((RectTransform)slot.transform).anchoredPosition = new Vector2(100, 50);
        var plain = Kit.Go("Plain", shop.transform).transform;
        Kit.Go("Keep", plain);
        return (shop.AddComponent<ActualizationChildPrefabs>(), slot.transform, plain);
    }

    [Fact]
    public void PlaceholdersAreFilledInTheEditorAndClearedWhenSwitchedOff()
    {
        // In the editor, OnValidate fills the slot once; a second call adds no second copy. The
        // copy is named from the prefab and Shop ("[U] Coin_Shop") and keeps the prefab's Amount
        // text.
        Host.isEditor = true;
        var (filler, slot, plain) = PlaceholderScene();
        filler.isActualizable = true;

        filler.SendMessage("OnValidate");
        filler.SendMessage("OnValidate");

        Assert.Equal(1, slot.childCount);
        var copy = slot.GetChild(0);
        Assert.Equal("[U] Coin_Shop", copy.name);
        Assert.Equal("100", copy.Find("Amount").GetComponent<Text>().text);
        // After a frame the copy's own UpdatePrefab is removed. The copy sits half its 40×20 size,
        // (20, 10), below and left of the slot, so it is centred there. Plain is untouched.
        Host.Frame();
        Assert.Empty(copy.GetComponents<UpdatePrefab>());
        Near(slot.position - new Vector3(20, 10, 0), copy.position);
        Assert.Equal(1, plain.childCount);

        // Switching isActualizable off clears the slot within 0.3 s, while Plain keeps its child.
        filler.isActualizable = false;
        filler.SendMessage("OnValidate");
        Host.Run(0.3f);
        Assert.Equal(0, slot.childCount);
        Assert.Equal(1, plain.childCount);
    }

    [Fact]
    public void OutsideTheEditorPlaceholdersAreLeftAlone()
    {
        // Outside the editor OnValidate neither fills nor clears, so a copy made in editor mode
        // survives being switched off later.
        var (filler, slot, _) = PlaceholderScene();
        filler.isActualizable = true;
        filler.SendMessage("OnValidate");
        Assert.Equal(0, slot.childCount);

        Host.isEditor = true;
        filler.SendMessage("OnValidate");
        Host.isEditor = false;
        filler.isActualizable = false;
        filler.SendMessage("OnValidate");
        Host.Run(0.3f);
        Assert.Equal(1, slot.childCount);
    }

    [Fact]
    public void TypedPreferencesKeepWhatWasSetForTheNextSession()
    {
        // Values are stored per key, so a new instance with the same key reads what an earlier one
        // set.
        new GameIntegerPreference("level", 1).setValue(7);
        new GameFloatPreference("volume", 1f).setValue(0.25f);
        new GameStringPreference("nick", "guest").setValue("Robin");
        new GameBooleanPreference("music", true).setValue(false);

        Assert.Equal(7, new GameIntegerPreference("level", 1).getValue());
        Assert.Equal(0.25f, new GameFloatPreference("volume", 1f).getValue());
        Assert.Equal("Robin", new GameStringPreference("nick", "guest").getValue());
        Assert.False(new GameBooleanPreference("music", true).getValue());
    }

    [Fact]
    public void TypedPreferencesGiveTheirDefaultOnlyWhenNothingIsStored()
    {
        // Defaults apply only when the key is unset. Stored 0, 0f, "" or false come back as
        // stored, not as the default. An int 2 under a boolean key reads as false, not as the
        // default true.
        Assert.Equal(3, new GameIntegerPreference("i", 3).getValue());
        Assert.Equal(0, new GameIntegerPreference("i0").getValue());
        Assert.Equal(1.5f, new GameFloatPreference("f", 1.5f).getValue());
        Assert.Equal("x", new GameStringPreference("s", "x").getValue());
        Assert.True(new GameBooleanPreference("b", true).getValue());

        new GameIntegerPreference("i", 3).setValue(0);
        new GameFloatPreference("f", 1.5f).setValue(0f);
        new GameStringPreference("s", "x").setValue("");
        new GameBooleanPreference("b", true).setValue(false);
        Assert.Equal(0, new GameIntegerPreference("i", 3).getValue());
        Assert.Equal(0f, new GameFloatPreference("f", 1.5f).getValue());
        Assert.Equal("", new GameStringPreference("s", "x").getValue());
        Assert.False(new GameBooleanPreference("b", true).getValue());

        PlayerPrefs.SetInt("b2", 2);
        Assert.False(new GameBooleanPreference("b2", true).getValue());
    }

    [Fact]
    public void OrderPreferenceIsNewUntilRenewedAndAgainWhenTheOrderChanges()
    {
        // hasNew is true until Renew stores the current order string, and it stays false for a new
        // instance on the same key. A changed order string makes it new again until renewed.
        string order = "v1";
        var news = new OrderPreference(() => order, "news");
        Assert.True(news.hasNew());
        news.Renew();
        Assert.False(news.hasNew());
        Assert.False(new OrderPreference(() => order, "news").hasNew());
        order = "v2";
        Assert.True(news.hasNew());
        news.Renew();
        Assert.False(news.hasNew());
    }

    [Fact]
    public void OrderIntegerPreferenceRecomputesOnlyWhenTheOrderChanges()
    {
        // The compute delegate runs only when the order string differs from the stored one.
        // Changes to value are ignored while the order stays the same, and a second instance on
        // the same key reuses the stored 10. computed stays 1 until the order changes from a to b.
        int computed = 0, value = 10;
        string order = "a";
        var total = new OrderIntegerPreference(() => { computed++; return value; }, () => order, "total", -1);

        Assert.Equal(10, total.getValue());
        value = 20;
        Assert.Equal(10, total.getValue());
        Assert.Equal(10, new OrderIntegerPreference(() => { computed++; return value; }, () => order, "total", -1).getValue());
        Assert.Equal(1, computed);

        order = "b";
        Assert.Equal(20, total.getValue());
        Assert.Equal(20, total.getValue());
        Assert.Equal(2, computed);
    }

    [Fact]
    public void PlayerNameIsKeptAndThePlayerIdIsGeneratedOnceAndKept()
    {
        // cachedId is a private static field, read through reflection and cleared to make userID
        // load from PlayerPrefs again. The id is 12 capital letters or digits and survives cache
        // clears. Once the stored value is blanked, a new id is made and kept in the same way.
        var cache = typeof(FOnUsername).GetField("cachedId", BindingFlags.NonPublic | BindingFlags.Static);
        cache.SetValue(null, null);
        Assert.Equal("", FOnUsername.getUsername());
        FOnUsername.setUsername("Robin");
        Assert.Equal("Robin", FOnUsername.getUsername());

        string id = FOnUsername.userID;
        Assert.Matches(new Regex("^[A-Z0-9]{12}$"), id);
        Assert.Equal(id, FOnUsername.userID);
        cache.SetValue(null, null);
        Assert.Equal(id, FOnUsername.userID);

        cache.SetValue(null, null);
        PlayerPrefs.SetString("OnlineUsernameID", "");
        string fresh = FOnUsername.userID;
        Assert.Matches(new Regex("^[A-Z0-9]{12}$"), fresh);
        cache.SetValue(null, null);
        Assert.Equal(fresh, FOnUsername.userID);
    }

    [Fact]
    public void SceneLoadersOpenTheirScenes()
    {
        // Each loader is called and given one frame. Scenes load in call order, and the last one,
        // Start Menu, is left active.
        var loaded = new List<string>();
        UnitySceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        void Go(System.Action load) { load(); Host.Frame(); }

        Go(OnlineSceneManager.loadSelectMode);
        Go(OnlineSceneManager.loadLoading);
        Go(OnlineSceneManager.loadCountdown);
        Go(OnlineSceneManager.loadSurvival);
        Go(SceneManager.startMenu);

        Assert.Equal(new[] { "Select Play Mode", "Loading", "Countdown", "Survival", "Start Menu" }, loaded);
        Assert.Equal("Start Menu", UnitySceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ResetReloadsTheActiveScene()
    {
        var loaded = new List<string>();
        // Every load adds a Round object. Resetting reloads Survival, which destroys the first
        // Round and creates a new one.
        UnitySceneManager.sceneLoaded += (scene, mode) => { loaded.Add(scene.name); Kit.Go("Round"); };
        OnlineSceneManager.loadSurvival();
        Host.Frame();
        var round = GameObject.Find("Round");

        SceneManager.resetCurrentScene();
        Host.Frame();

        Assert.Equal(new[] { "Survival", "Survival" }, loaded);
        Assert.True(round == null);
        Assert.True(GameObject.Find("Round") != null);
    }
}
