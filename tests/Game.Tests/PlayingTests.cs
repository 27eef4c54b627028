/*
 * Tests for the playing round and the parts it uses: scoring, the save-me and game-over menus,
 * difficulty steps, reward items, stickman spawning, ragdoll setup, the guides, explosions and the
 * collision filters. Most round tests call StartRound, which hooks the scene-loaded event so that
 * each load of "Playing" rebuilds a small object tree by hand and stores its controller in the
 * game field. The tests then drive the round through its public calls and the host's Run and Frame
 * steps, and read the results back from the scene, GamePref, ItemPref and the ad counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.Object;
using static AutomaticStickmanController;
using Scenes = UnityEngine.SceneManagement.SceneManager;

public class PlayingTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so Kit.Reset runs before every test and no test
    /// sees another's objects or prefs.
    /// </summary>
    public PlayingTests() { Kit.Reset(); }

    /// <summary>
    /// Holds the controller from the latest load of "Playing"; the scene-loaded handler overwrites
    /// it on every reload, including the one resetGame starts.
    /// </summary>
    PlayingSceneController game;

    // Loads the playing scene as its scene file holds it.
    PlayingSceneController StartRound()
    {
        Kit.StickmanPrefab("Archer");
        // The computer prefab gets its controller here, and its Archer child gets an Animator,
        // which the aiming-guide test later reads for the "idle" flag.
        var cpu = Kit.StickmanPrefab("Computer").gameObject.AddComponent<AutomaticStickmanController>();
        cpu.transform.Find("Archer").gameObject.AddComponent<Animator>();
        // The handler stays subscribed after the first load, so a reload of "Playing" runs it
        // again; loads of any other scene are ignored.
        Scenes.sceneLoaded += (scene, mode) =>
        {
            if (scene.name != "Playing") return;
            // The root is created inactive and only activated at the end, after every reference on
            // the controller has been assigned.
            var root = Kit.Add<Canvas>("Canvas", null, false).transform;
            game = root.gameObject.AddComponent<PlayingSceneController>();
            game.playerPrefab = Kit.PlayerTemplate(root);
            Kit.Go("StickmanMovePoint", game.playerPrefab);
            game.barrierPanel = Kit.Add<Animator>("Barrier", root, false).transform;
            game.saveMeMenu = Kit.Add<SaveMeMenuController>("Save Me", root, false);
            game.gameOverMenu = Kit.Add<GameOverMenuController>("Game Over", root, false);
            var param = Kit.Go("Param", game.gameOverMenu.transform).transform;
            // The game-over menu looks up its three figures at Param/<name>/Value, the same paths
            // Menu reads.
            foreach (var n in new[] { "Score", "Best", "Coin" }) Kit.Label("Value", Kit.Go(n, param).transform);
            Kit.Go("Firework", game.gameOverMenu.transform, false);
            game.videoRewardSpawner = Kit.Add<ItemSpawnController>("Reward Spawner", root);
            game.videoRewardSpawner.itemPrefab = Kit.Go("Item", root, false);
            Kit.Add<Text>("Score Bar", root).gameObject.AddComponent<ScoreBarController>();
            var spawner = Kit.Add<AutomaticSpawnController>("Automatic", root);
            spawner.stickmanPrefab = cpu;
            // Both the spawner and the TwoAutomaticStickman holder get the two DeadLine children.
            foreach (var t in new[] { spawner.transform, Kit.Go("TwoAutomaticStickman", root).transform }) { Kit.Go("DeadLine1", t); Kit.Go("DeadLine2", t); }
            Kit.Add<AdManager>("Ads");
            root.gameObject.SetActive(true);
        };
        Scenes.LoadScene("Playing");
        // Runs the host briefly so the scene load and the handler have finished before the
        // controller is returned.
        Host.Run(0.06f);
        return game;
    }

    /// <summary>
    /// Damages a stickman by raising its damage receiver's hit event directly, with no attacker.
    /// </summary>
    static void Hit(StickmanArcherCharacter s, float damage) { s.GetComponentInChildren<CharacterDamageReceiver>().onBeHit.Invoke(damage, null); }

    /// <summary>
    /// Reads the menu's Score, Best and Coin texts in that order.
    /// </summary>
    static string[] Menu(GameOverMenuController m) { return new[] { "Score", "Best", "Coin" }.Select(p => m.transform.Find("Param/" + p + "/Value").GetComponent<Text>().text).ToArray(); }

    static Text Bar() { return FindObjectOfType<ScoreBarController>().GetComponent<Text>(); }

    [Fact]
    public void RoundScoresRevivesOnceWithAShieldThenEndsWithANewBest()
    {
        GamePref.updateScore(2);
        var game = StartRound();
        Assert.Equal("0", Bar().text);
        game.addScore(1);
        game.addScore(2);
        Assert.Equal("3", Bar().text);
        game.collectedCoin = 7;

        var first = game.player;
        // The saved best is 2 and the score 3, so this round should end with a new best. A 100 hit
        // shows the save-me menu somewhere between 1.4 and 1.6 after it.
        Hit(first, 100);
        Host.Run(1.4f);
        Assert.False(game.saveMeMenu.gameObject.activeSelf);
        Host.Run(0.2f);
        Assert.True(game.saveMeMenu.gameObject.activeSelf);
        // Taking the video offer revives the player: the old stickman is destroyed and a new
        // living one takes its place.
        game.saveMeMenu.videoButton();
        Host.Run(0.1f);
        Assert.True(!game.saveMeMenu.gameObject.activeSelf && first == null && game.player.archer.alive);
        // A second 100 hit right after the revive leaves the new stickman alive; after running 6
        // more, the same hit kills it.
        Hit(game.player, 100);
        Assert.True(game.player.archer.alive);
        Host.Run(6f);
        Hit(game.player, 100);
        Host.Run(1.6f);

        var menu = game.gameOverMenu;
        Assert.True(menu.gameObject.activeSelf && menu.transform.Find("Firework").gameObject.activeSelf);
        // Score 3 beats the old best of 2, so Best also shows 3, the firework is on and the "win"
        // clip plays.
        Assert.Equal(new[] { "3", "3", "7" }, Menu(menu));
        Assert.Equal(3, GamePref.getScore());
        Assert.Same(Resources.Load<AudioClip>("win"), menu.GetComponent<AudioSource>().lastPlayed);
        Assert.Equal(2, ArchievementList.ACHIEVEMENT_HIGH_SCORE.CurrentKill.getValue());

        int ads = ShowAdmob.INS.interstitialShown;
        // Leaving for the start menu counts one more interstitial, and after one frame the active
        // scene is "Start Menu".
        game.toStartMenu();
        Host.Frame();
        Assert.Equal(ads + 1, ShowAdmob.INS.interstitialShown);
        Assert.Equal("Start Menu", Scenes.GetActiveScene().name);
    }

    [Fact]
    public void ClosingTheSaveMeMenuEndsTheRoundBelowTheBestAndReplayReloads()
    {
        // The best is 50 and the score only 3, so closing the save-me menu ends the round with no
        // firework, Best still 50, the "thua" clip and a high-score achievement value of 0.
        GamePref.updateScore(50);
        var game = StartRound();
        game.addScore(3);
        Hit(game.player, 100);
        Host.Run(1.6f);
        game.saveMeMenu.closeButton();

        var menu = game.gameOverMenu;
        Assert.True(menu.gameObject.activeSelf && !menu.transform.Find("Firework").gameObject.activeSelf);
        Assert.Equal(new[] { "3", "50", "0" }, Menu(menu));
        Assert.Equal(50, GamePref.getScore());
        Assert.Same(Resources.Load<AudioClip>("thua"), menu.GetComponent<AudioSource>().lastPlayed);
        Assert.Equal(0, ArchievementList.ACHIEVEMENT_HIGH_SCORE.CurrentKill.getValue());
        // Once the round is over, further points no longer reach the score bar, which stays at 3.
        game.addScore(5);
        Assert.Equal("3", Bar().text);

        int ads = ShowAdmob.INS.interstitialShown;
        // resetGame shows an interstitial and reloads "Playing". The old controller is destroyed,
        // and the still-subscribed handler stores the new one in the field.
        game.resetGame();
        Host.Frame();
        Assert.Equal(ads + 1, ShowAdmob.INS.interstitialShown);
        Assert.True(game == null && this.game != null);
        Assert.Equal("Playing", Scenes.GetActiveScene().name);
    }

    [Fact]
    public void DifficultyStepsAtTheirScoreMarks()
    {
        // These are static fields of AutomaticStickmanController, shared by every computer
        // stickman. They are preset to values the round must overwrite, so the first recorded
        // step, "3-6 4.5", proves the round sets them itself.
        perfectShotCountMin = 9;
        shootDelay = 1;
        var game = StartRound();
        var spawner = FindObjectOfType<AutomaticSpawnController>();
        var updater = game.player.GetComponentInParent<StickmanUpdater>();
        Func<float[]> health = () => FindObjectsOfType<AutomaticSpawnController>().Select(a => a.GetComponentInChildren<StickmanArcherCharacter>().health).ToArray();
        var seen = new Dictionary<int, string>();
        // Adds one point per frame up to 60 and records the shot range and delay after each score.
        // The spawner starts moving at 4, the barrier shows at 7, the player's updater gains a
        // MovableObject at 12, one computer spawner still exists at 19, and two exist at 50 with
        // health 200 and 100.
        for (int s = 1; s <= 60; s++)
        {
            game.addScore(1);
            Host.Frame();
            seen[s] = perfectShotCountMin + "-" + perfectShotCountMax + " " + shootDelay;
            if (s == 3 || s == 4) Assert.Equal(s == 4, spawner.isStickmanMove);
            if (s == 6 || s == 7) Assert.Equal(s == 7, game.barrierPanel.gameObject.activeSelf);
            if (s == 11 || s == 12) Assert.Equal(s == 12, updater.GetComponent<MovableObject>() != null);
            if (s == 19) Assert.Single(health());
            if (s == 50) Assert.Equal(new[] { 200f, 100f }, health());
        }
        // Worked steps: at 3 the range is 3-6 with delay 4.5; at 4 it is 2-4; at 10 it is 1-3 with
        // 3.5; at 15 it is 1-2; at 29 it is 1-1; and at 30 the delay drops to 3.
        Assert.Equal(new[] { "3-6 4.5", "2-4 4.5", "1-3 3.5", "1-2 3.5", "1-1 3.5", "1-1 3" }, new[] { 3, 4, 10, 15, 29, 30 }.Select(s => seen[s]));
        Assert.NotNull(game.playerPrefab.GetComponentInChildren<StickmanUpdater>(true).GetComponent<MovableObject>());
        // By score 60 both spawners move, sit under the renamed TwoAutomaticStickman[Updated]
        // holder, and both have health 200.
        Assert.All(FindObjectsOfType<AutomaticSpawnController>(), a => Assert.True(a.isStickmanMove && a.transform.parent.name == "TwoAutomaticStickman[Updated]"));
        Assert.Equal(new[] { 200f, 200f }, health());
    }

    [Fact]
    public void BonusItemAtARewardMarkOnlyWhenTwoItemCountsAreUnderFive()
    {
        var game = StartRound();
        var items = game.videoRewardSpawner.transform;
        // hasReward marks the scores that can give a bonus item. The first mark lies between 11
        // and 29, and the second is at least 15 after it and no earlier than 30.
        int m1 = Enumerable.Range(0, 30).First(game.hasReward);
        int m2 = Enumerable.Range(m1 + 1, 60).First(game.hasReward);
        Assert.InRange(m1, 11, 29);
        Assert.InRange(m2, Math.Max(m1 + 15, 30), 59);
        game.addScore(m1 - 1);
        Assert.Equal(0, items.childCount);
        // With health, shield and super-damage counts at 5 each, reaching the first mark spawns
        // nothing.
        ItemPref.addHealthItem(5);
        ItemPref.addShieldItem(5);
        ItemPref.addSuperDamageItem(5);
        game.addScore(1);
        Assert.Equal(0, items.childCount);
        // After the super-damage count drops to 4, reaching the second mark spawns one active item
        // under the reward spawner.
        ItemPref.addSuperDamageItem(-1);
        game.addScore(m2 - m1);
        Assert.True(items.childCount == 1 && items.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void UpdaterSpawnsTheWeaponsStickmanWearingTheHatAndBreaksOnDeath()
    {
        var prefab = Kit.StickmanPrefab("Axe");
        var head = Kit.Go("Head", prefab.transform);
        // Layer 5 on the prefab's Head should become layer 16 on the spawned copy.
        head.layer = 5;
        Kit.Go("Armor", head.transform);
        Kit.Go("Leg", prefab.transform).AddComponent<HingeJoint2D>();
        var hat = Kit.StickmanPrefab("Stickman_santa");
        hat.health = 110;
        Kit.Go("Santa Hat", Kit.Go("Armor", hat.transform).transform);
        // Buys armor 1 and wears it, so the spawned stickman should carry the Santa Hat from the
        // hat prefab.
        ShopArmorList.armors[1].pref.buy();
        ShopArmorList.setCurrentArmor(1);

        var updater = Kit.Add<StickmanUpdater>("Stickman", Kit.Canvas().transform, false);
        Kit.Add<ObjectBreakout>("Breakout", updater.transform).enabled = false;
        updater.stickmanName = "Axe";
        // With watchRight false the archer's x scale becomes -1, and healthScale 2 doubles the
        // prefab's health: 110 × 2 = 220.
        updater.watchRight = updater.normalType = false;
        updater.useArmor = true;
        updater.healthScale = 2;
        int died = 0;
        updater.onDie.AddListener(() => died++);
        updater.gameObject.SetActive(true);
        Host.Frame();

        var s = updater.stickman;
        Assert.True(s.transform.parent == updater.transform && s.weaponID == 1 && s.health == 220);
        Assert.True(s.archer.transform.localScale.x == -1 && s.transform.Find("Head").gameObject.layer == 16);
        Assert.Equal("Santa Hat", s.transform.Find("Head").Cast<Transform>().Single().GetChild(0).name);

        // A 300 hit kills it. onDie fires once, and after one frame the breakout is enabled and
        // every HingeJoint2D is gone.
        Hit(s, 300);
        Assert.Equal(1, died);
        Host.Frame();
        Assert.True(updater.GetComponentInChildren<ObjectBreakout>().enabled && s.GetComponentInChildren<HingeJoint2D>(true) == null);
        // After running 1 more the archer part is destroyed, but the stickman object itself
        // remains.
        Host.Run(1f);
        Assert.True(s.archer == null && s != null);
    }

    [Fact]
    public void UnknownNameSpawnsNothingAndAForeignStickmanGetsNoWeapon()
    {
        // An unknown name spawns no stickman, but onInitialized still fires, which renames the
        // updater to "Ready".
        var none = Kit.Add<StickmanUpdater>("None", null, false);
        none.stickmanName = "Nobody";
        none.onInitialized.AddListener(() => none.name = "Ready");
        none.gameObject.SetActive(true);
        Assert.True(none.name == "Ready" && none.stickman == null);

        // A stickman with no weapon entry gets weaponID -1, keeps x scale 1, and its Hand layer
        // goes from 5 to 8.
        Kit.Go("Hand", Kit.StickmanPrefab("Dummy").transform).layer = 5;
        var dummy = Kit.Add<StickmanUpdater>("Dummy", null, false);
        dummy.stickmanName = "Dummy";
        dummy.gameObject.SetActive(true);
        var d = dummy.stickman;
        Assert.True(d.weaponID == -1 && d.archer.transform.localScale.x == 1 && d.transform.Find("Hand").gameObject.layer == 8);
    }

    [Fact]
    public void RagdollGetsCapsulesIgnoredPairsOffsetLimitsAndItsControls()
    {
        var root = Kit.Go("Stickman", null, false);
        var body = Kit.Go("Body", root.transform).AddComponent<Rigidbody2D>();
        var cap = Kit.Go("TTTTTTTT", body.transform).GetComponent<RectTransform>();
        // With a pivot at zero, the 10 × 40 rect's centre lies at (5, 20), which becomes the
        // capsule offset; its size comes out as 50 × 40.
        cap.sizeDelta = new Vector2(10, 40);
        cap.pivot = Vector2.zero;
        // Each limb's child is rotated by its angle, and the ±20 limits are expected to shift by
        // that angle: 30 gives 10..50, -30 gives -50..-10, and 350 (that is, -10) gives -30..10.
        var hinges = new[] { 30f, -30f, 350f }.Select(angle =>
        {
            var h = Kit.Go("Limb" + angle, root.transform).AddComponent<HingeJoint2D>();
            h.gameObject.AddComponent<Rigidbody2D>();
            h.limits = new JointAngleLimits2D { min = -20, max = 20 };
            h.connectedBody = body;
            Kit.Go("TTTTTTTT", h.transform).transform.localRotation = Quaternion.Euler(0, 0, angle);
            return h;
        }).ToArray();
        Kit.Go("Head", root.transform).AddComponent<BoxCollider2D>();
        Kit.Go("Hidden", root.transform, false).AddComponent<CircleCollider2D>();
        var gen = root.AddComponent<StickmanStartGenerator>();
        root.SetActive(true);

        var capsule = cap.GetComponent<CapsuleCollider2D>();
        Assert.True(capsule.size == new Vector2(50, 40) && capsule.offset == new Vector2(5, 20));
        Assert.Equal(5, gen.colliders.Length);
        // Collisions between any two different colliders in the generator's list are ignored; a
        // collider is never marked as ignoring itself.
        foreach (var a in gen.colliders)
            foreach (var b in gen.colliders)
                Assert.Equal(a != b, Physics2D.GetIgnoreCollision(a, b));
        Func<HingeJoint2D, string> limits = h => Math.Round(h.limits.min) + ".." + Math.Round(h.limits.max);
        Assert.Equal(new[] { "10..50", "-50..-10", "-30..10" }, hinges.Select(limits));

        // "normal" holds the original limits, so applying it restores -20..20. An unknown aspect
        // returns false, and adding "normal" again throws.
        Assert.True(gen.applyAspect("normal"));
        Assert.Equal("-20..20", limits(hinges[0]));
        Assert.False(gen.applyAspect("stretched"));
        Assert.Throws<ArgumentException>(() => gen.addAspect("normal", root));

        gen.beStatic(true);
        Assert.All(root.GetComponentsInChildren<Rigidbody2D>(), r => Assert.Equal(RigidbodyType2D.Static, r.bodyType));
        // Turning joints off freezes the rigidbodies and disables the hinges; the next line turns
        // them back on before the reset.
        gen.enableJoints(false);
        Assert.True(body.constraints == RigidbodyConstraints2D.FreezeAll && !hinges[0].enabled);
        gen.enableJoints(true);

        hinges[0].limits = new JointAngleLimits2D { min = -30, max = 60 };
        // With the root mirrored on x, resetting turns -30..60 into -60..30 (each bound negated
        // and swapped). The result is put on a new hinge with the same body and a breakForce of
        // float.MaxValue, and the old hinge is disabled now and destroyed after one frame.
        root.transform.localScale = new Vector3(-1, 1, 1);
        gen.resetHingeJoint2D();
        var fresh = hinges[0].GetComponents<HingeJoint2D>()[1];
        Assert.True(!hinges[0].enabled && limits(fresh) == "-60..30" && fresh.connectedBody == body && fresh.breakForce == float.MaxValue);
        Host.Frame();
        Assert.True(hinges[0] == null && fresh.GetComponent<HingeJoint2D>() == fresh);
        // freeze pins the limits to 0..0.
        gen.freeze();
        Assert.Equal("0..0", limits(fresh));
    }

    [Fact]
    public void AimingGuideStopsTheComputerUntilAnArcherIsHit()
    {
        var game = StartRound();
        var view = Kit.Add<Popup>("Aiming View", game.transform, false);
        var guide = Kit.Add<AimingGuideController>("Aiming Guide", game.transform, false);
        guide.aimingGuideView = view;
        guide.onGuideCompleted.AddListener(() => guide.gameObject.SetActive(false));
        var spawner = FindObjectOfType<AutomaticSpawnController>();
        var cpu = spawner.GetComponentInChildren<AutomaticStickmanController>();
        var cpuArcher = cpu.archer.archer;
        var console = FindObjectOfType<DragConsoleController>();
        var items = game.videoRewardSpawner.gameObject;
        var arrows = game.player.archer.onArrowHit;

        guide.gameObject.SetActive(true);
        Host.Frame();
        // Starting the aiming guide shows its view, switches the console and spawner into guide
        // mode and hides the reward spawner. It also removes the computer's controller while its
        // archer stays idle.
        Assert.True(view.gameObject.activeSelf && console.showGuide && spawner.forGuide && !items.activeSelf);
        Assert.True(cpu == null && cpuArcher != null && cpuArcher.GetComponent<Animator>().GetBool("idle"));

        // A hit on anything other than the computer's archer brings back the hidden view and keeps
        // the guide running.
        view.hide();
        var miss = new Collision2D { collider = Kit.Add<BoxCollider2D>("Wall", game.transform) };
        arrows.Invoke(1, null, miss);
        Assert.True(view.gameObject.activeSelf && guide.gameObject.activeSelf);

        // Hitting the computer's archer completes the guide. Every guide mode is undone, and a
        // later miss no longer shows the view.
        arrows.Invoke(1, null, new Collision2D { collider = cpuArcher.gameObject.AddComponent<BoxCollider2D>() });
        Assert.False(guide.gameObject.activeSelf || view.gameObject.activeSelf || console.showGuide || spawner.forGuide || !items.activeSelf);
        arrows.Invoke(1, null, miss);
        Assert.False(view.gameObject.activeSelf);
    }

    [Fact]
    public void BombGuideDropsABombOverThePlayerAndEndsWhenItExplodes()
    {
        var game = StartRound();
        var prefab = new GameObject("Bomb");
        Host.AddResource("Bomb", prefab);
        var blast = Kit.Add<ExplodeBehavior>("Explosion", prefab.transform, false);
        Kit.Add<CircleCollider2D>("Physic", blast.transform).radius = 1;
        var view = Kit.Go("Bomb View", game.transform, false);
        var guide = Kit.Add<BoomGuideController>("Bomb Guide", game.transform, false);
        guide.boomPrefab = prefab.AddComponent<BoomController>();
        guide.boomGuideView = view.transform;
        int done = 0;
        guide.onGuideCompleted.AddListener(() => done++);
        var top = Kit.Canvas(5).transform;
        Kit.Go("HUD", top);
        // The bomb is expected at (30, 50): the player's x position, at a higher y.
        game.playingStickman.position = new Vector3(30, -20, 0);
        game.player.archer.gameObject.AddComponent<BoxCollider2D>();
        var spawner = FindObjectOfType<AutomaticSpawnController>();

        guide.gameObject.SetActive(true);
        var bomb = top.GetChild(0);
        Assert.True(bomb.GetComponent<BoomController>() != null && bomb.position == new Vector3(30, 50, 0));
        Assert.True(view.activeSelf && spawner.forGuide && !game.videoRewardSpawner.gameObject.activeSelf);

        // Moving the bomb onto the player and raising its collision completes the guide at once.
        // After one frame the bomb is destroyed and the player's health is 33.
        bomb.position = game.player.transform.position;
        bomb.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D());
        Assert.True(done == 1 && !view.activeSelf);
        Host.Frame();
        Assert.True(bomb == null && game.player.health == 33);
        // Disabling the guide takes the spawner out of guide mode and shows the reward spawner
        // again.
        guide.gameObject.SetActive(false);
        Assert.True(!spawner.forGuide && game.videoRewardSpawner.gameObject.activeSelf);
    }

    [Fact]
    public void ExplosionDamagesEachReceiverInItsScaledRadiusOnce()
    {
        var canvas = Kit.Canvas().transform;
        var blast = Kit.Add<ExplodeBehavior>("Explosion", Kit.Go("Bomb", canvas).transform, false);
        // The 2 radius scaled by 1.5 on x reaches 3. Receivers at x 0.5 and 2.5 are inside, and
        // the one at 4 is outside. Each receiver has two colliders but is damaged only once, for
        // 67.
        blast.transform.localScale = new Vector3(1.5f, 1, 1);
        Kit.Add<CircleCollider2D>("Physic", blast.transform).radius = 2;
        var got = new float[3];
        for (int i = 0; i < 3; i++)
        {
            int k = i;
            var r = Kit.Add<CharacterDamageReceiver>("Stickman" + i, canvas);
            r.transform.position = new Vector3(new[] { 0.5f, 2.5f, 4f }[i], 0, 0);
            foreach (var part in new[] { "Head", "Leg" }) Kit.Add<BoxCollider2D>(part, r.transform).size = Vector2.one * 0.1f;
            r.onBeHit.AddListener((d, a) => got[k] += d);
        }
        blast.gameObject.SetActive(true);
        Host.Frame();
        Assert.Equal(new[] { 67f, 67f, 0f }, got);
        // The blast moves from the Bomb object up to the canvas and is destroyed within 0.32.
        Assert.Same(canvas, blast.transform.parent);
        Host.Run(0.32f);
        Assert.True(blast == null);
    }

    [Fact]
    public void TennisMirrorBouncesTheBallBackAndCleansUp()
    {
        var canvas = Kit.Canvas().transform;
        var ball = Kit.Add<Rigidbody2D>("Ball", Kit.Go("Hand", canvas).transform);
        ball.gravityScale = 2;
        ball.simulated = false;
        ball.gameObject.AddComponent<Animator>();
        var arrow = ball.gameObject.AddComponent<ArrowController>();
        arrow.destroyDelay = 0.5f;
        var mirror = ball.gameObject.AddComponent<TennisMirror>();
        // The reflected ball is expected to move at (-1.4, 0). It is reparented to the canvas,
        // moved to layer 5, and loses its arrow, mirror and Animator components, then is destroyed
        // after the 0.5 delay.
        mirror.beMirror(10, arrow, new Collision2D { relativeVelocity = new Vector2(10, 0), contacts = new[] { new ContactPoint2D { normal = new Vector2(0, 1) } } });
        Host.Run(0.04f);
        Assert.True(ball.simulated && ball.velocity == new Vector2(-1.4f, 0));
        Assert.True(ball.transform.parent == canvas && ball.gameObject.layer == 5);
        Assert.True(arrow == null && mirror == null && ball.GetComponent<Animator>() == null);
        Host.Run(0.52f);
        Assert.True(ball == null);
    }

    [Fact]
    public void BottleBreakRemovesItselfWhenItsParticlesEnd()
    {
        var canvas = Kit.Canvas().transform;
        var bottle = Kit.Add<BottleBreakAnimation>("Bottle", Kit.Go("Hand", canvas).transform);
        // The particle duration of 0.5 sets the lifetime: the bottle still exists at 0.4 and is
        // gone by 0.6. It is reparented to the canvas on the first frame.
        Kit.Add<ParticleSystem>("Glass", bottle.transform).duration = 0.5f;
        Host.Frame();
        Assert.Same(canvas, bottle.transform.parent);
        Host.Run(0.4f);
        Assert.True(bottle != null);
        Host.Run(0.2f);
        Assert.True(bottle == null);
    }

    [Fact]
    public void TeleportContainerMovesToItsStationJumpsAndBreaksJointsLeadingOut()
    {
        var teleport = Kit.Add<TeleportController>("Teleport");
        Kit.Go("From", teleport.transform).transform.position = new Vector3(1, 0, 0);
        Kit.Go("To", teleport.transform).transform.position = new Vector3(5, 5, 0);
        // The body has three joints. The hinge connects to the body itself, the spring connects to
        // an outside Wall body, and the distance joint connects to nothing.
        var body = Kit.Add<Rigidbody2D>("Body");
        var inner = Kit.Add<HingeJoint2D>("Arm", body.transform);
        inner.connectedBody = body;
        var tied = Kit.Add<SpringJoint2D>("Rope", body.transform);
        tied.connectedBody = Kit.Add<Rigidbody2D>("Wall");
        var loose = body.gameObject.AddComponent<DistanceJoint2D>();
        Host.Frame();

        var box = body.gameObject.AddComponent<TeleportContainer>();
        box.from = teleport.transform.GetChild(0).GetComponent<TeleStation>();
        box.to = teleport.transform.GetChild(1).GetComponent<TeleStation>();
        box.fromSpeed = 5;
        // On its first frame the container destroys the spring and distance joints but keeps the
        // inner hinge, and moves toward From at (1, 0) to x 0.1. By 0.2 it sits at To.
        Host.Frame();
        Assert.True(tied == null && loose == null && inner != null);
        Assert.Equal(0.1f, body.transform.position.x, 4);
        Host.Run(0.2f);
        Assert.True(body.transform.position == new Vector3(5, 5, 0));
    }

    [Fact]
    public void CallbacksPassOnlyWhatTheirIgnoreAndAcceptListsLetThrough()
    {
        var cb = Kit.Add<CollisionCallback2D>("Target");
        int n = 0;
        // The enter listener adds 9 when it gets some other object instead of the callback's own,
        // so a result of exactly 3 means enter, stay and exit each passed once with the right
        // object.
        cb.onCollisionEnter2D.AddListener((go, c) => n += go == cb.gameObject ? 1 : 9);
        cb.onCollisionStay2D.AddListener((go, c) => n++);
        cb.onCollisionExit2D.AddListener((go, c) => n++);
        var enemy = Kit.Go("Enemy");
        enemy.tag = "Enemy";
        var arm = Kit.Add<BoxCollider2D>("Arm", enemy.transform);
        var rock = Kit.Add<BoxCollider2D>("Rock");
        Func<Collider2D, int> hit = c =>
        {
            n = 0;
            foreach (var m in new[] { "OnCollisionEnter2D", "OnCollisionStay2D", "OnCollisionExit2D" })
                cb.gameObject.SendMessage(m, new Collision2D { collider = c });
            return n;
        };
        // Worked cases: with no lists the arm passes (3). Accepting "Enemy" blocks it, since the
        // arm itself has no tag (0). Checking the parent lets it through by its Enemy parent (3),
        // while the rock stays out (0). Accepting the rock's transform lets the rock in (3).
        Assert.Equal(3, hit(arm));
        cb.acceptTags = new[] { "Enemy" };
        Assert.Equal(0, hit(arm));
        cb.affectToParent = true;
        Assert.Equal(new[] { 3, 0 }, new[] { hit(arm), hit(rock) });
        cb.acceptTransforms = new[] { rock.transform };
        Assert.Equal(3, hit(rock));
        // With "Enemy" ignored and no accepted transforms, the arm is blocked through its parent
        // (0) and the rock passes (3).
        cb.ignoreTags = new[] { "Enemy" };
        cb.acceptTransforms = null;
        Assert.Equal(new[] { 0, 3 }, new[] { hit(arm), hit(rock) });

        var gate = Kit.Add<TriggerCallback2D>("Gate");
        // The trigger ignores the Enemy transform and checks parents, so only the rock passes,
        // once for enter and once for stay.
        gate.ignoreTransforms = new[] { enemy.transform };
        gate.affectToParent = true;
        var passed = new List<Collider2D>();
        gate.onTriggerEnter2D.AddListener((g, c) => passed.Add(c));
        gate.onTriggerStay2D.AddListener((g, c) => passed.Add(c));
        foreach (var m in new[] { "OnTriggerEnter2D", "OnTriggerStay2D" })
            foreach (var c in new[] { arm, rock }) gate.gameObject.SendMessage(m, c);
        Assert.Equal(new[] { rock, rock }, passed);
    }
}
