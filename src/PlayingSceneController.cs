/*
 * Runs one single-player match. Awake sets the enemy archer difficulty and Start spawns the player
 * at the end of the first frame. Each addScore call may raise the difficulty at fixed score
 * milestones and may spawn a reward item. When the player dies, the first death in a match opens a
 * save-me menu, and reviving there calls generatePlayer again. A second death, or closing that
 * menu without reviving, saves the score and shows the game-over menu. The static playing flag is
 * shared with other classes, and this class stops counting score while it is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Firebase.Analytics;

public class PlayingSceneController : MonoBehaviour {
    private const float SHIELD_TIME = 5f;

    private int currentScore;

    private int highScore;
    [NonSerialized]
    public StickmanArcherCharacter player;
    public static bool playing;
    private ScoreBarInterface mainScoreBar;

    public Transform barrierPanel;
    [NonSerialized]
    public int collectedCoin;
    public Transform playerPrefab;
    public SaveMeMenuController saveMeMenu;
    public static PlayingSceneController instance;
    [NonSerialized]
    public Transform playingStickman;

    private bool reviveOnce = true;


    private bool twoAutomatic;

    public ItemSpawnController videoRewardSpawner;

    /// <summary>
    /// Built lazily by _rewardIndexes the first time it is read, then reused for the rest of the
    /// match.
    /// </summary>
    private int[] _rewardIndexValues;

    private void Awake() {
        instance = this;
        Application.targetFrameRate = 60;
        PELSAREXGlobal.sharedInstance.callhidemyad();
        highScore = GamePref.getScore();

        // These are static fields, so their values would carry over from a previous match if they
        // were not reset here.
        AutomaticStickmanController.perfectShotCountMin = 3;
        AutomaticStickmanController.perfectShotCountMax = 6;
        AutomaticStickmanController.shootDelay = 4.5f;
    }

    private void generatePlayer() {
        // Both flags are set even when the early return below is taken, so a revive always resumes
        // play.
        playerAlive = true;
        playing = true;
        if (player != null && player.archer != null && player.archer.alive) {
            return;
        }

        var go = Instantiate(playerPrefab, playerPrefab.parent, false);
        // Puts the clone at the same place in the hierarchy as the template, which keeps the same
        // draw order under a UI parent.
        go.SetSiblingIndex(playerPrefab.GetSiblingIndex());
        var stickmanUpdater = go.GetComponentInChildren<StickmanUpdater>(true);
        stickmanUpdater.stickmanName =
            WeaponPref.getCurrentActiveWeapon().name;
        var dragConsoleController =
            go.GetComponentInChildren<DragConsoleController>(true);
        dragConsoleController.onDie.AddListener(onPlayerDie);
        // Runs when the new stickman finishes initializing. Only then are the previous player's
        // root object and any dead archers on the StickmanA layer destroyed.
        stickmanUpdater.onInitialized.AddListener(() => {
            if (player != null) {
                Destroy(player.transform.parent.parent.gameObject);
                foreach (var archer in FindObjectsOfType<StickmanArcherController>()) {
                    if (!archer.alive &&
                        archer.gameObject.layer ==
                        LayerMask.NameToLayer("StickmanA")) {
                        Destroy(archer.gameObject);
                    }
                }
            }

            player = stickmanUpdater.stickman;
            // _noShieldGenerated starts true, so the first spawn gets no shield. Every later
            // spawn, such as a revive, gets the timed shield.
            if (!_noShieldGenerated) {
                StartCoroutine(addShield(stickmanUpdater.stickman));
            }
            _noShieldGenerated = false;
        });
        // The clone is activated only after its listeners are attached.
        go.gameObject.SetActive(true);

        playingStickman = go;
    }

    /// <summary>
    /// Applies the shield four times, 0.1 seconds plus one frame apart.
    /// </summary>
    private IEnumerator addShield(StickmanArcherCharacter stickmanArcher) {
        stickmanArcher.addShield(true, SHIELD_TIME);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        stickmanArcher.addShield(true, SHIELD_TIME);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        stickmanArcher.addShield(true, SHIELD_TIME);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        stickmanArcher.addShield(true, SHIELD_TIME);
    }
    private void Start() {
        mainScoreBar = FindObjectOfType<ScoreBarController>();
        mainScoreBar.initValue(currentScore);
        playing = true;


        // The barrier rotates at 60 s and unrotates at 120 s, repeating every 120 s. It is
        // therefore rotated during 60–120 s, 180–240 s and so on.
        InvokeRepeating("rotateBarrier", 60, 120);
        InvokeRepeating("unRotateBarrier", 120, 120);

        StartCoroutine(UniGOFunc.endFrameCoroutine(() => {
            generatePlayer();
        }));

        Debug.unityLogger.Log("Unity", "Hello I'm running here");
        FirebaseAnalytics.LogEvent("playoneplayer");
        Debug.unityLogger.Log("Unity", "Log success");
    }

    /// <summary>
    /// Milestones are matched with ==, so an increment that steps over a value (for example 9 to
    /// 11) skips that milestone's effect.
    /// </summary>
    public void addScore(int score) {
        if (!playing) {
            return;
        }

        currentScore += score;
        mainScoreBar.addScore(score, Vector2.zero);
        if (currentScore == 4) {
            foreach (var automatic in FindObjectsOfType<AutomaticSpawnController>()) {
                automatic.isStickmanMove = true;
            }
        }

        if (currentScore == 7) {
            barrierPanel.gameObject.SetActive(true);
        }

        if (currentScore == 12) {
            // Moves both the live player and the template. Players cloned later copy the template,
            // so they already carry the MovableObject.
            moveStickarcher(player.GetComponentInParent<StickmanUpdater>());
            moveStickarcher(
                playerPrefab.GetComponentInChildren<StickmanUpdater>(true));
        }

        if (currentScore == 4) {
            AutomaticStickmanController.perfectShotCountMin = 2;
            AutomaticStickmanController.perfectShotCountMax = 4;
        }

        if (currentScore == 10) {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 3;
        }

        if (currentScore == 15) {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 2;
        }
        if (currentScore == 20) {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 1;
        }

        if (currentScore == 10) {
            AutomaticStickmanController.shootDelay = 3.5f;
        }

        if (currentScore == 30) {
            AutomaticStickmanController.shootDelay = 3f;
        }

        if (currentScore == 50) {
            stickmanSuperHealth();
        }

        if (currentScore == 60) {
            stickmanSuperHealth();
        }

        if (currentScore == 20) {
            twoStickman();
        }

        // A reward item spawns only when at least two of the four item counts are below 5. For
        // example, health 2, shield 7, damage 4 and freeze 9 gives a count of 2, so an item
        // spawns.
        if (hasReward(currentScore)) {
            var rewardValues = new[] {
                ItemPref.getHealthItem(), 
                ItemPref.getShieldItem(), 
                ItemPref.getSuperDamageItem(),
                ItemPref.getFreezeItem()
            };
            var numItemUsing =
                rewardValues.Where(i => i < 5)
                    .Count(); //less than for default available items
            if (numItemUsing >= 2) {
                videoRewardSpawner.genNewItem();
            }
        }
    }

    /// <summary>
    /// Slot 0 holds -1, and a score never equals -1. Slot 1 is in 11–29 (the integer Range excludes
    /// its maximum). For i ≥ 2, slot i is in [max(slot1+15, (i−1)·30), i·30). If slot1 = 20, slot 2
    /// falls in 35–59 and slot 3 in 60–89. Since slot1+15 ≤ 44, slots from 3 on simply use the
    /// 30-point band, with the last ending at 1499.
    /// </summary>
    private int[] _rewardIndexes {
        //-1 to skip the fist one (tutorial video)
        get {
            if (_rewardIndexValues == null) {
                _rewardIndexValues = new int[51];
                _rewardIndexValues[0] = -1;
                _rewardIndexValues[1] = UnityEngine.Random.Range(11, 30);
                for (int i = 2; i < _rewardIndexValues.Length; i++) {
                    _rewardIndexValues[i] = UnityEngine.Random.Range(
                        Mathf.Max(_rewardIndexValues[1] + 15, (i - 1) * 30), i * 30);
                }
            }
            return _rewardIndexValues;
        }
    }

    public bool hasReward(int score) {
        return _rewardIndexes.Contains(score);
    }

    public int getCurrentPlayingScore() {
        return currentScore;
    }

    private void moveStickarcher(StickmanUpdater stickmanUpdater) {
        // The archer ping-pongs toward a sibling named StickmanMovePoint. That point is first
        // aligned to the archer's x and keeps its own y and z, so the movement is vertical only.
        var movable = stickmanUpdater.gameObject.AddComponent<MovableObject>();
        movable.speed = 120f;
        movable.loopType = iTween.LoopType.pingPong;
        var movePoint = stickmanUpdater.transform.parent.Find("StickmanMovePoint");
        movePoint.position = new Vector3(stickmanUpdater.transform.position.x, movePoint.position.y,
            movePoint.position.z);
        movable.points = movePoint;
    }

    [NonSerialized]
    public bool playerAlive;

    private bool _noShieldGenerated = true;

    public GameOverMenuController gameOverMenu;

    public void onPlayerDie() {
        playerAlive = false;
        if (!playing) {
            return;
        }

        // During the guide a death never ends the match; the player simply respawns after 2.5
        // seconds.
        if (GamePlayGuideController.inGuide) {
            StartCoroutine(delayCoroutine(() => {
                generatePlayer();
            }, 2.5f));
        } else {
            if (currentScore > highScore) {
                ArchievementList.ACHIEVEMENT_HIGH_SCORE.addHighScoreArchievement(1);
            }

            // reviveOnce is cleared after the first non-guide death, so only one save-me offer is
            // made per match.
            if (reviveOnce) {
                StartCoroutine(showSaveMeMenu(1.5f));    
            } else {
                gameOver(1.5f);        
            }

            reviveOnce = false;
            playing = false;
        }
    }

    private IEnumerator delayCoroutine(Action action, float delay) {
        yield return new WaitForSeconds(delay);
        action();
    }

    private bool _adShown;

    private IEnumerator showSaveMeMenu(float delay) {
        yield return new WaitForSeconds(delay);
        _adShown = true;
        saveMeMenu.gameObject.SetActive(true);
        saveMeMenu.startUI();
        // New events replace any listeners left by an earlier showing. Buying a revive clears
        // _adShown, so a close that follows a purchase does not end the game.
        this.saveMeMenu.onBuyComplete = new UnityEvent();
        this.saveMeMenu.onClose = new UnityEvent();
        this.saveMeMenu.onBuyComplete.AddListener(() => {
            this._adShown = false;
            this.generatePlayer();
        });
        this.saveMeMenu.onClose.AddListener(() => {
            if (this._adShown) {
                this.gameOver(0f);
            }
        });
    }

    public void rotateBarrier() {
        barrierPanel.GetComponent<Animator>().SetBool("Rotate", true);
    }

    public void unRotateBarrier() {
        barrierPanel.GetComponent<Animator>().SetBool("Rotate", false);
    }

    public void toStartMenu() {
        GlobalFunction.showInterstitialAds();
        SceneManager.startMenu();
    }

    public void resetGame() {
        GlobalFunction.showInterstitialAds();
        SceneManager.resetCurrentScene();
    }

    private void gameOver(float delay = 0) {
        playing = false;
        // highScore still holds the value read in Awake, so the menu compares against the previous
        // best.
        GamePref.updateScore(currentScore);
        // A delay of zero shows the menu in this frame; any other delay waits through the
        // coroutine.
        if (delay == 0) {
            showGameOverMenu();
        } else {
            StartCoroutine(showGameOverMenu(delay));
        }
    }

    private IEnumerator showGameOverMenu(float delay) {
        yield return new WaitForSeconds(delay);
        showGameOverMenu();
    }

    private void showGameOverMenu() {
        gameOverMenu.setValue(currentScore, highScore, collectedCoin);
        gameOverMenu.gameObject.SetActive(true);
    }

    /// <summary>
    /// Looks up a path relative to each canvas in turn and returns the first match. Returns null
    /// when no canvas has it.
    /// </summary>
    public Transform find(string name) {
        foreach (var canvas in FindObjectsOfType<Canvas>()) {
            var result = canvas.transform.Find(name);
            if (result != null) {
                return result;
            }
        }

        return null;
    }

    private void stickmanSuperHealth() {
        foreach (var automatic in FindObjectsOfType<AutomaticSpawnController>()) {
            // Stops at the first spawner that reports success, so at most one spawner gets super
            // health per call.
            if (automatic.superHealth()) {
                break;
            }
        }
    }

    private void twoStickman() {
        if (twoAutomatic) {
            return;
        }

        // The flag is set before the lookup, so if TwoAutomaticStickman is missing the split is
        // never tried again.
        twoAutomatic = true;
        var automatic1Object = GameObject.Find("TwoAutomaticStickman");
        if (automatic1Object == null) {
            return;
        }
        var automatic1Root = automatic1Object.transform;

        var spawner = FindObjectOfType<AutomaticSpawnController>(); //original
        var copySpawner = cloneSpawner(spawner);
        // SetParent and Instantiate add the copies as the last siblings, so GetChild(0) and
        // GetChild(1) below still return the root's original two dead lines.
        copySpawner.transform.SetParent(automatic1Root);
        var automatic2 = Instantiate(copySpawner.transform,
            copySpawner.transform.parent, false).GetComponent<AutomaticSpawnController>();

        var deadLine1 = automatic1Root.GetChild(0).GetComponent<RectTransform>();
        var deadLine2 = automatic1Root.GetChild(1).GetComponent<RectTransform>();

        updateSameSize(deadLine2, copySpawner.transform);
        updateSameSize(deadLine1, automatic2.transform);

        automatic1Root.name += "[Updated]";

        // The spawner component is removed at once. Its GameObject is destroyed after 10 seconds.
        Destroy(spawner.gameObject, 10);
        Destroy(spawner);
        Destroy(deadLine1.gameObject);
        Destroy(deadLine2.gameObject);
    }

    /// <summary>
    /// Builds a new RectTransform object with copies of the spawner's first two children under
    /// their original names. It then copies the spawner component onto that object.
    /// </summary>
    private AutomaticSpawnController cloneSpawner(AutomaticSpawnController spawner) {
        var newSpawner = new GameObject();
        newSpawner.name = spawner.name;
        newSpawner.AddComponent<RectTransform>();
        var deadLine1 = Instantiate(spawner.transform.GetChild(0), newSpawner.transform, false);
        var deadLine2 = Instantiate(spawner.transform.GetChild(1), newSpawner.transform, false);
        deadLine1.name = spawner.transform.GetChild(0).name;
        deadLine2.name = spawner.transform.GetChild(1).name;
        return UniGOFunc.CopyComponent(spawner, newSpawner.gameObject);
    }

    private static void updateSameSize(Transform src, Transform dst) {
        var srcRect = src.GetComponent<RectTransform>();
        var dstRect = dst.GetComponent<RectTransform>();
        // If the source has no RectTransform, only position, rotation and scale are copied.
        if (srcRect != null) {
            dstRect.offsetMax = srcRect.offsetMax;
            dstRect.offsetMin = srcRect.offsetMin;
            dstRect.anchorMin = srcRect.anchorMin;
            dstRect.anchorMax = srcRect.anchorMax;
        }

        dst.position = src.position;
        dst.localRotation = src.localRotation;
        dst.localScale = src.localScale;
    }
    public void shareButton() {
        GlobalFunction.onePlayerShareScore();
    }
}
