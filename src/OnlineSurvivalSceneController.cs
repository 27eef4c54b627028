/*
 * Runs the online survival scene: it spawns the player archer, counts kills, tightens enemy
 * difficulty at fixed kill counts and ends the match. Awake sets the static instance, resets
 * AutomaticStickmanController's static tuning and picks up the OnlineSurvivalCommunicate created
 * earlier. Start freezes time for the countdown, then starts the count-up with the server's finish
 * time. Each kill updates local UI and is sent to the server, a player death is reported to the
 * server, and gameOver is called from OnlineSurvivalCommunicate's finish handling; the playing and
 * isGameOver flags keep each end step to one run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Target.MiniGame.OnlineMatch;

public class OnlineSurvivalSceneController : MonoBehaviour
{
    /// <summary>
    /// _score counts kills one per hit and drives the difficulty milestones; _playerScore weights
    /// headshots 2 and is what scoreView shows.
    /// </summary>
    [NonSerialized] int _score;
    [NonSerialized] int _playerScore;

    ScoreBarInterface scoreBar;
    public Transform barrierPanel;
    public Transform playerPrefab;
    public CountdownScoreViewController scoreView;
    public CountupController countupView;

    [NonSerialized]
    public StickmanArcherCharacter player;
    [NonSerialized]
    public bool playing;
    [NonSerialized]
    public int collectedCoin;
    public static OnlineSurvivalSceneController instance;
    [NonSerialized]
    public Transform playingStickman;
    public OnlineSurvivalCommunicate serverCommunicate;
    public StartMatchController startMatch;

    private void Awake()
    {
        instance = this;

        Application.targetFrameRate = 60;

        // Static fields keep their values across scene loads, so the opening values are restored
        // here before addScore tightens them.
        AutomaticStickmanController.perfectShotCountMin = 3;
        AutomaticStickmanController.perfectShotCountMax = 6;
        AutomaticStickmanController.shootDelay = 4.5f;

        // Requires the OnlineSurvivalCommunicate to be constructed before this scene loads.
        serverCommunicate = OnlineSurvivalCommunicate.instance;
    }

    /// <summary>
    /// Returns early while the current archer is alive; otherwise clones the inactive playerPrefab
    /// in place, and the old body stays until the new stickman reports initialized.
    /// </summary>
    void generatePlayer()
    {
        playerAlive = true;
        playing = true;

        if (player != null)
        {
            if (player.archer != null && player.archer.alive)
            {
                return;
            }

        }

        Transform newPlayer = Instantiate(playerPrefab, playerPrefab.parent, false);
        // Puts the clone at the prefab's sibling index so it draws in the same order among its
        // siblings.
        newPlayer.SetSiblingIndex(playerPrefab.GetSiblingIndex());

        StickmanUpdater stickmanUpdater = newPlayer.GetComponentInChildren<StickmanUpdater>(true);
        stickmanUpdater.stickmanName = WeaponPref.getCurrentActiveWeapon().name;
        DragConsoleController dgConsole = newPlayer.GetComponentInChildren<DragConsoleController>(true);
        dgConsole.onDie.AddListener(onPlayerDie);

        stickmanUpdater.onInitialized.AddListener(() =>
        {
            if (this.player != null)
            {
                // Removes the old player's hierarchy two levels up, then any dead archers left on
                // the StickmanA layer.
                Destroy(this.player.transform.parent.parent.gameObject);

                //Delete archer
                StickmanArcherController[] archers = FindObjectsOfType<StickmanArcherController>();
                foreach (var i in archers)
                {
                    if (!i.alive)
                    {
                        if (i.gameObject.layer == LayerMask.NameToLayer("StickmanA"))
                        {
                            Destroy(i.gameObject);
                        }
                    }

                }
            }
            this.player = stickmanUpdater.stickman;
            // firstGenerated starts true, so the first spawn gets no shield and each later one
            // does.
            if (!firstGenerated)
            {
                StartCoroutine(addShield(stickmanUpdater.stickman));
            }
            firstGenerated = false;
        });
        newPlayer.gameObject.SetActive(true);
        playingStickman = newPlayer;
    }

    /// <summary>
    /// Applies the same 5-second shield four times, about 0.1 s plus an end of frame apart.
    /// </summary>
    IEnumerator addShield(StickmanArcherCharacter character)
    {
        character.addShield(true, 5f);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        character.addShield(true, 5f);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        character.addShield(true, 5f);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        character.addShield(true, 5f);
    }

    void Start()
    {
        scoreBar = FindObjectOfType<ScoreBarController>();
        scoreBar.initValue(_score);
        playing = true;

        // The barrier rotates on at 60, 180, 300 s and back at 120, 240, 360 s, alternating
        // minute-long phases.
        InvokeRepeating("rotateBarrier", 60, 120);
        InvokeRepeating("unRotateBarrier", 120, 120);

        StartCoroutine(_startMatch());
        StartCoroutine(UniGOFunc.endFrameCoroutine(() =>
        {
            generatePlayer();
        }));
    }

    IEnumerator _startMatch()
    {
        yield return new WaitForEndOfFrame();
        // Time stays frozen until the countdown callback, which reads startInfo for the count-up's
        // finish time.
        Time.timeScale = 0;
        startMatch.startCount(() =>
        {
            Time.timeScale = 1;
            instance.countupView.resetTime(OnlineSurvivalCommunicate.instance.startInfo.finishTime);

        });
    }

    /// <summary>
    /// Ignored once playing is false, so kills after death or game over change nothing.
    /// </summary>
    public void addScore(StickmanArcherCharacter archer)
    {
        if (!playing)
        {
            return;
        }

        this._score++;
        scoreBar.addScore(1, Vector2.zero);

        _playerScore += archer.lastHitHeadshot ? 2 : 1;
        scoreView.setPlayerScore(_playerScore);

        serverCommunicate.addScore(archer.lastHitHeadshot);

        // Milestones use ==, and _score grows by exactly one per call, so each fires once: 4
        // starts spawner movement, 7 shows the barrier, 12 moves the archers, 20 adds a spawner
        // pair, 50 and 60 boost health.
        if (_score == 4)
        {
            foreach (var i in FindObjectsOfType<AutomaticSpawnController>())
            {
                i.isStickmanMove = true;
            }

        }

        if (_score == 7)
        {
            barrierPanel.gameObject.SetActive(true);
        }

        if (_score == 12)
        {
            moveStickarcher(player.GetComponentInParent<StickmanUpdater>());
            // The hidden prefab also gets a MovableObject, so any later clone of it carries the
            // component.
            moveStickarcher(playerPrefab.GetComponentInChildren<StickmanUpdater>(true));
        }

        // Enemy perfect-shot range shrinks from 3-6 to 2-4, 1-3, 1-2 and 1 at 4, 10, 15 and 20
        // kills; shoot delay drops from 4.5 to 3.5 at 10 and to 3 at 30.
        if (_score == 4)
        {
            AutomaticStickmanController.perfectShotCountMin = 2;
            AutomaticStickmanController.perfectShotCountMax = 4;
        }

        if (_score == 10)
        {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 3;
        }

        if (_score == 15)
        {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 2;
        }

        if (_score == 20)
        {
            AutomaticStickmanController.perfectShotCountMin = 1;
            AutomaticStickmanController.perfectShotCountMax = 1;
        }

        if (_score == 10)
        {
            AutomaticStickmanController.shootDelay = 3.5f;
        }

        if (_score == 30)
        {
            AutomaticStickmanController.shootDelay = 3f;
        }

        if (_score == 50)
        {
            stickmanSuperHealth();
        }
        if (_score == 60)
        {
            stickmanSuperHealth();
        }

        if (_score == 20)
        {
            twoStickman();
        }
    }

    /// <summary>
    /// Lazily built set of 51 random thresholds, about one per 30 points; integer Random.Range
    /// excludes its max. Slot 1 lies in 11..29 and slot i in [max(slot1 + 15, (i - 1) * 30), i *
    /// 30), so with slot1 = 20, slot 2 is 35..59 and slot 3 is 60..89.
    /// </summary>
    int[] scoreRewards
    {
        get
        {
            if (_scoreRewards == null)
            {
                _scoreRewards = new int[51];
                // No non-negative score matches -1.
                _scoreRewards[0] = -1;
                _scoreRewards[1] = UnityEngine.Random.Range(11, 30);
                for (int i = 2; i < _scoreRewards.Length; i++)
                {
                    _scoreRewards[i] = UnityEngine.Random.Range(Mathf.Max(_scoreRewards[1] + 15, (i - 1) * 30), i * 30);
                }
            }
            return _scoreRewards;
        }
    }
    int[] _scoreRewards;

    /// <summary>
    /// True when score equals a threshold; the array is built on first call and kept for this
    /// controller's lifetime.
    /// </summary>
    public bool hasReward(int score)
    {
        return scoreRewards.Contains(score);
    }

    public int getCurrentPlayingScore()
    {
        return _score;
    }

    void moveStickarcher(StickmanUpdater stickarcher)
    {
        MovableObject movable = stickarcher.gameObject.AddComponent<MovableObject>();
        movable.speed = 120;
        movable.loopType = iTween.LoopType.pingPong;
        // Expects a StickmanMovePoint child under the archer's parent; its x is moved to the
        // archer's so the path shares the archer's x.
        Transform pointsParent = stickarcher.transform.parent.Find("StickmanMovePoint");
        pointsParent.position = new Vector3(stickarcher.transform.position.x, pointsParent.position.y, pointsParent.position.z);
        movable.points = pointsParent;

        stickarcher.onDie.AddListener(() =>
        {
            movable.stopMove();
        });
    }

    [NonSerialized]
    public bool playerAlive;

    /// <summary>
    /// playerAlive is cleared on every death, but the server hears of it only while playing, so a
    /// second death or one after gameOver is not reported.
    /// </summary>
    public void onPlayerDie()
    {
        playerAlive = false;
        if (!playing)
        {
            return;
        }
        playing = false;

        serverCommunicate.playerDead();

    }

    IEnumerator delayCoroutine(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    public void rotateBarrier()
    {
        barrierPanel.GetComponent<Animator>().SetBool("Rotate", true);
    }

    public void unRotateBarrier()
    {
        barrierPanel.GetComponent<Animator>().SetBool("Rotate", false);
    }

    public void toStartMenu()
    {
        SceneManager.startMenu();
    }

    public void resetGame()
    {
        SceneManager.resetCurrentScene();
    }

    bool isGameOver;

    /// <summary>
    /// Later calls return at once. The delay uses real time, so the menu still appears while
    /// timeScale is 0.
    /// </summary>
    public void gameOver(float delay = 0)
    {
        if (isGameOver)
        {
            return;
        }
        isGameOver = true;
        playing = false;
        countupView.stopCount();
        if (delay == 0)
        {
            showGameOverMenu();
        }
        else
        {
            StartCoroutine(showGameOverMenu(delay));
        }

    }

    IEnumerator showGameOverMenu(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        showGameOverMenu();
    }

    void showGameOverMenu()
    {
        gameOverMenu.gameObject.SetActive(true);
    }

    /// <summary>
    /// Looks under each Canvas by path, not through the whole tree, and returns the first hit in
    /// FindObjectsOfType order, or null.
    /// </summary>
    public Transform find(string name)
    {
        foreach (var i in FindObjectsOfType<Canvas>())
        {
            Transform node = i.transform.Find(name);
            if (node != null)
            {
                return node;
            }
        }
        return null;
    }

    public OnlineSurvivalGameOverController gameOverMenu;

    /// <summary>
    /// Stops at the first spawner whose superHealth returns true, so each call upgrades at most
    /// one.
    /// </summary>
    void stickmanSuperHealth()
    {
        foreach (var i in FindObjectsOfType<AutomaticSpawnController>())
        {
            if (i.superHealth())
            {
                return;
            }
        }
    }

    bool hasTwoStickman;
    /// <summary>
    /// Needs a TwoAutomaticStickman object whose first two children are the top and bottom
    /// platforms. hasTwoStickman is set before the lookup, so a missing object is not searched for
    /// again.
    /// </summary>
    void twoStickman()
    {
        if (hasTwoStickman)
        {
            return;
        }
        hasTwoStickman = true;
        GameObject parentObject = GameObject.Find("TwoAutomaticStickman");

        if (parentObject == null)
        {
            return;
        }
        Transform parentSpawner = parentObject.transform;

        var sample = FindObjectOfType<AutomaticSpawnController>();

        // clone1 takes the bottom platform's layout and clone2, copied from clone1, the top's.
        var clone1 = cloneSpawner(sample);
        clone1.transform.SetParent(parentSpawner);
        var clone2 = Instantiate(clone1.transform, clone1.transform.parent, false).GetComponent<AutomaticSpawnController>();

        var topPlatform = parentSpawner.GetChild(0).GetComponent<RectTransform>();
        var bottomPlatform = parentSpawner.GetChild(1).GetComponent<RectTransform>();

        updateSameSize(bottomPlatform, clone1.transform);
        updateSameSize(topPlatform, clone2.transform);

        parentSpawner.name += "[Updated]";
        // The component is removed at frame end so the original stops acting, while its object
        // lingers 10 s.
        Destroy(sample.gameObject, 10);
        Destroy(sample);
        Destroy(topPlatform.gameObject);
        Destroy(bottomPlatform.gameObject);
    }

    /// <summary>
    /// Needs orig to have at least two children; only those two are copied under a new
    /// RectTransform object, and their names are reset to drop the (Clone) suffix Instantiate adds.
    /// </summary>
    AutomaticSpawnController cloneSpawner(AutomaticSpawnController orig)
    {
        GameObject parent = new GameObject();
        parent.name = orig.name;
        parent.AddComponent<RectTransform>();
        var orig0 = Instantiate(orig.transform.GetChild(0), parent.transform, false);
        var orig1 = Instantiate(orig.transform.GetChild(1), parent.transform, false);

        orig0.name = orig.transform.GetChild(0).name;
        orig1.name = orig.transform.GetChild(1).name;

        return UniGOFunc.CopyComponent<AutomaticSpawnController>(orig, parent.gameObject);
    }

    /// <summary>
    /// Copies the layout from size onto target. Anchors and offsets are copied only when size has a
    /// RectTransform.
    /// </summary>
    static void updateSameSize(Transform size, Transform target)
    {
        RectTransform sizeRect = size.GetComponent<RectTransform>();
        RectTransform targetRect = target.GetComponent<RectTransform>();
        
        if (sizeRect != null)
        {
            targetRect.offsetMax = sizeRect.offsetMax;
            targetRect.offsetMin = sizeRect.offsetMin;
            targetRect.anchorMin = sizeRect.anchorMin;
            targetRect.anchorMax = sizeRect.anchorMax;
        }

        // Position is copied in world space, rotation and scale in local space.
        target.position = size.position;
        target.localRotation = size.localRotation;
        target.localScale = size.localScale;
    }

    public void shareButton()
    {
        GlobalFunction.onePlayerShareScore();
    }

    /// <summary>
    /// Also reached on network failure; playerExit sends the exit only if the fight is not already
    /// over.
    /// </summary>
    public void backButton()
    {
        OnlineSurvivalCommunicate.instance.playerExit();
        OnlineSceneManager.loadSelectMode();
    }

    /// <summary>
    /// Cleared after the first player initializes; see generatePlayer.
    /// </summary>
    bool firstGenerated = true;
}
