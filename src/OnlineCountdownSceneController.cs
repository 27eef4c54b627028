/*
 * Runs the online countdown scene. Awake and Start set up shared static difficulty values, barrier
 * timers and the pre-match countdown, and they spawn the player. The player is respawned after
 * each death while `playing` is true. Each scored hit from addScore goes to the score bar, the
 * score view and OnlineCountdownCommunicate, and fixed hit counts raise the difficulty step by
 * step. gameOver clears `playing`, which stops both scoring and respawns. The back and
 * count-finish buttons forward to the communicator.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Events;
using Target.MiniGame.OnlineMatch;

public class OnlineCountdownSceneController : MonoBehaviour {

	/// <summary>
	/// Counts hits one at a time and drives the difficulty thresholds. realScore adds 2 for a
	/// headshot and is what the score view and server see.
	/// </summary>
	[NonSerialized]
	public int score = 0;
	
	[NonSerialized]
	public int realScore = 0;

	ScoreBarInterface scoreBar;
	public Transform barrierPanel;
	public Transform playerPrefab;
	public CountdownScoreViewController scoreView;
	public CountdownController countdownView;
	[NonSerialized]
	public StickmanArcherCharacter player;
	[NonSerialized]
	public bool playing = false;
	[NonSerialized]
	public int collectedCoin = 0;
	public static OnlineCountdownSceneController instance;
	[NonSerialized]
	public Transform playingStickman;

	public OnlineCountdownCommunicate serverCommunicate;
	
	public StartMatchController startMatch;
	
	int [] scoreRewards;

	[NonSerialized]
	public bool playerAlive;
	public OnlineCountdownGameOverController gameOverMenu;

	bool mDisplayedGameOver = false;
	
	bool hasTwoStickman;

	bool isFirstGenPlayer = true;
	bool firstGenerated = true;


	/// <summary>
	/// Built lazily, once per controller, with 51 entries. Entry 0 is -1, so it never matches a
	/// real score, and entry 1 is 11 to 29. Each later entry i falls in [max(entry1+15, (i-1)*30),
	/// i*30). Example: entry1 = 20 gives entry 2 in 35..59 and entry 3 in 60..89, so the values
	/// rise strictly.
	/// </summary>
	int [] scoreReward {
		get {
			if (scoreRewards == null) {
				scoreRewards = new int[51];
				
				scoreRewards[0] = -1;
				scoreRewards[1] = UnityEngine.Random.Range(11, 30);
				
				for (int i = 2; i < scoreRewards.Length; i++) {
					scoreRewards[i] = UnityEngine.Random.Range(Mathf.Max(scoreRewards[1] + 15, (i - 1) * 30), i * 30);
				}
			}

			return scoreRewards;
		}
	}

	/// <summary>
	/// This is a linear search through the reward table, which is generated on the first call.
	/// </summary>
	public bool hasReward(int i) {
		//Checking for score reward
		return scoreReward.Contains(i);
	}

	public int getCurrentPlayingScore() {
		return score;
	}

	/// <summary>
	/// The AutomaticStickmanController values are statics, so they are reset here to the starting
	/// difficulty each time the scene loads.
	/// </summary>
	void Awake() {
		instance = this;

		Application.targetFrameRate = 60;
		
		AutomaticStickmanController.perfectShotCountMin = 3;
		AutomaticStickmanController.perfectShotCountMax = 6;
		AutomaticStickmanController.shootDelay = 4.5f;

		serverCommunicate = OnlineCountdownCommunicate.instance;
	}

	/// <summary>
	/// The flags are set before the early return, so a respawn request for a still-living player
	/// still marks the game as playing.
	/// </summary>
	void generatePlayer() {
		playerAlive = true;
		playing = true;

		if (player != null && player.archer != null && player.archer.alive) {
			//Player already
			return;
		}

		// The prefab acts as a template. The copy keeps the same parent and sibling index, so it
		// keeps the prefab's draw order.
		var playerTransform = Instantiate(playerPrefab, playerPrefab.parent, false);
		playerTransform.SetSiblingIndex(playerPrefab.GetSiblingIndex());
		var stickmanUpdater = playerTransform.GetComponentInChildren<StickmanUpdater>(true);
		stickmanUpdater.stickmanName = WeaponPref.getCurrentActiveWeapon().name;
		playerTransform.GetComponentInChildren<DragConsoleController>(true).onDie.AddListener(onPlayerDie);
		// When the new stickman is ready, the previous player's grandparent object and any dead
		// archers on the StickmanA layer are removed. Every spawn after the first also gets a
		// shield.
		stickmanUpdater.onInitialized.AddListener(() => {
			if (player != null) {
				Destroy(player.transform.parent.parent.gameObject);

				foreach (var i in FindObjectsOfType<StickmanArcherController>()) {
					if (!i.alive && i.gameObject.layer == LayerMask.NameToLayer("StickmanA")) {
						Destroy(i.gameObject);
					}
				}
			}
			
			player = stickmanUpdater.stickman;
			if (!firstGenerated) {
				StartCoroutine(addShield(stickmanUpdater.stickman));
			}
			firstGenerated = false;
		});

		playerTransform.gameObject.SetActive(true);
		playingStickman = playerTransform;
	}


	/// <summary>
	/// The shield is applied four times, with 0.1 s plus an end-of-frame wait between calls.
	/// </summary>
	IEnumerator addShield(StickmanArcherCharacter character) {
		character.addShield(true, 5f);
		yield return new WaitForSeconds(.1f);
		yield return new WaitForEndOfFrame();
		character.addShield(true, 5f);
		yield return new WaitForSeconds(.1f);
		yield return new WaitForEndOfFrame();
		character.addShield(true, 5f);
		yield return new WaitForSeconds(.1f);
		yield return new WaitForEndOfFrame();
		character.addShield(true, 5f);
	}
	
	void Start() {
		scoreBar = FindObjectOfType<ScoreBarController>();
		scoreBar.initValue(score);
		playing = true;

		// Both timers repeat every 120 s but start 60 s apart, so the barrier switches between
		// rotating and still every 60 s.
		InvokeRepeating("rotateBarrier", 60f, 120f);
		InvokeRepeating("unRotateBarrier", 120f, 120f);
		
		StartCoroutine(_startMatch());
		// The player is spawned at the end of the first frame, not inside Start.
		StartCoroutine(UniGOFunc.endFrameCoroutine(() => {
			generatePlayer();
		}));
	}

	IEnumerator _startMatch() {
		yield return new WaitForEndOfFrame();
		
		// Time is frozen until the start countdown finishes. Its callback restores the time scale
		// and sets the match timer from the server's start information.
		Time.timeScale = 0f;
		startMatch.startCount(() => {
			Time.timeScale = 1f;
			OnlineCountdownSceneController.instance.countdownView.resetTime(OnlineCountdownCommunicate.instance.startInform.RemainingTime);
		});
	}

	/// <summary>
	/// Each threshold below fires once, because score rises by exactly one per call. At 4 hits
	/// spawners begin moving, at 7 the barrier appears, at 12 the archers move, at 20 a second
	/// spawner is added, and at 50 and 60 a spawner gets super health.
	/// </summary>
	public void addScore(StickmanArcherCharacter stickman) {
		if (!playing) {
			return;
		}

		Debug.Log(stickman);
		score++;

		scoreBar.addScore(1, Vector2.zero);
		
		realScore += stickman.lastHitHeadshot ? 2 : 1;
		
		scoreView.setPlayerScore(realScore);

		serverCommunicate.addScore(stickman.lastHitHeadshot);
		
		if (score == 4) {
			foreach (var i in GameObject.FindObjectsOfType<AutomaticSpawnController>()) {
				i.isStickmanMove = true;
			}
		}
		
		if (score == 7) {
			barrierPanel.gameObject.SetActive(true);
		}
		
		if (score == 12) {
			moveStickarcher(player.GetComponentInParent<StickmanUpdater>());
			moveStickarcher(playerPrefab.GetComponentInChildren<StickmanUpdater>(true));
		}

		if (score == 4) {
			AutomaticStickmanController.perfectShotCountMin = 2;
			AutomaticStickmanController.perfectShotCountMax = 4;
		}
		if (score == 10) {
			AutomaticStickmanController.perfectShotCountMin = 1;
			AutomaticStickmanController.perfectShotCountMax = 3;
		}
		if (score == 15) {
			AutomaticStickmanController.perfectShotCountMin = 1;
			AutomaticStickmanController.perfectShotCountMax = 2;
		}
		if (score == 20) {
			AutomaticStickmanController.perfectShotCountMin = 1;
			AutomaticStickmanController.perfectShotCountMax = 1;
		}
		
		if (score == 10) {
			AutomaticStickmanController.shootDelay = 3.5f;
		}
		if (score == 30) {
			AutomaticStickmanController.shootDelay = 3f;
		}
		
		if (score == 50) {
			stickmanSuperHealth();
		}
		if (score == 60) {
			stickmanSuperHealth();
		}

		if (score == 20) {
			twoStickman();
		}
	}

	/// <summary>
	/// The move point is first set to the stickman's current x, so the ping-pong path starts where
	/// the stickman stands. Movement stops when the stickman dies.
	/// </summary>
	void moveStickarcher(StickmanUpdater stickman) {
		var movableObject = stickman.gameObject.AddComponent<MovableObject>();
		movableObject.speed = 120f;
		movableObject.loopType = iTween.LoopType.pingPong;
		
		var movePoint = stickman.transform.parent.Find("StickmanMovePoint");
		movePoint.position = new Vector3(stickman.transform.position.x, movePoint.position.y, movePoint.position.z);
		
		movableObject.points = movePoint;

		stickman.onDie.AddListener(() => {
			movableObject.stopMove();
		});
	}
	
	/// <summary>
	/// The player is respawned after 2 s, but only if the game is still playing both at the death
	/// and when the delay ends.
	/// </summary>
	public void onPlayerDie() {
		playerAlive = false;
		
		if (!playing) {
			//This call in game-over scene. If player die when game-over
			return;
		}

		StartCoroutine(delayCoroutine(() => {
			if (playing) generatePlayer();
		}, 2f));
	}

	IEnumerator delayCoroutine(Action handle, float delayTime) {
		yield return new WaitForSeconds(delayTime);
		handle();
	}

	public void rotateBarrier() {
		barrierPanel.GetComponent<Animator>().SetBool("Rotate", true);
	}
	
	public void unRotateBarrier() {
		barrierPanel.GetComponent<Animator>().SetBool("Rotate", false);
	}
	
	public void toStartMenu() {
		SceneManager.startMenu();
	}

	public void resetGame() {
		SceneManager.resetCurrentScene();
	}
	
	/// <summary>
	/// This runs only once; later calls return. Clearing `playing` stops addScore and any pending
	/// respawn.
	/// </summary>
	public void gameOver(float delay = 0f) {
		if (mDisplayedGameOver) {
			return;
		}

		mDisplayedGameOver = true;
		
		playing = false;
		
		if (delay == 0f) {
			showGameOverMenu();
		} else {
			StartCoroutine(showGameOverMenu(delay));
		}
	}

	IEnumerator showGameOverMenu(float time) {
		yield return new WaitForSeconds(time);
		showGameOverMenu();
	}
	
	void showGameOverMenu() {
		gameOverMenu.gameObject.SetActive(true);
	}

	/// <summary>
	/// Returns the first match found under any canvas, or null if none has the path.
	/// </summary>
	public Transform find(string path) {
		foreach (var i in GameObject.FindObjectsOfType<Canvas>()) {
			var r = i.transform.Find(path);
			if (r != null) {
				return r;
			}
		}

		return null;
	}

	/// <summary>
	/// Stops after the first spawner whose superHealth returns true, so at most one is upgraded per
	/// call.
	/// </summary>
	void stickmanSuperHealth() {
		foreach (var i in GameObject.FindObjectsOfType<AutomaticSpawnController>()) {
			if (i.superHealth()) {
				return;
			}
		}
	}
	
	/// <summary>
	/// Replaces the single spawner with two copies placed at the two placeholder children of
	/// TwoAutomaticStickman. The first copy takes child 1's layout and the second takes child 0's.
	/// The old component is destroyed now and its object after 10 s, and both placeholders are
	/// removed.
	/// </summary>
	void twoStickman() {
		if (hasTwoStickman) return;
		
		hasTwoStickman = true;
		
		var twoStickmanObject = GameObject.Find("TwoAutomaticStickman");
		
		if (twoStickmanObject == null) return;
		var twoStickmanTransform = twoStickmanObject.transform;

		var automaticSpawn = FindObjectOfType<AutomaticSpawnController>();
		var automaticSpawnNew = cloneSpawner(automaticSpawn);
		automaticSpawnNew.transform.SetParent(twoStickmanTransform);
		
		var automaticSpawnNew2 = Instantiate(automaticSpawnNew.transform, automaticSpawnNew.transform.parent, false).GetComponent<AutomaticSpawnController>();

		var oldPosition = twoStickmanTransform.GetChild(0).GetComponent<RectTransform>();
		var oldPosition2 = twoStickmanTransform.GetChild(1).GetComponent<RectTransform>();
		
		updateSameSize(oldPosition2, automaticSpawnNew.transform);
		updateSameSize(oldPosition, automaticSpawnNew2.transform);
		
		twoStickmanTransform.name += "[Updated]";
		
		Destroy(automaticSpawn.gameObject, 10f);
		Destroy(automaticSpawn);
		Destroy(oldPosition.gameObject);
		Destroy(oldPosition2.gameObject);
	}

	/// <summary>
	/// Builds a fresh RectTransform object, copies the first two children with their names, then
	/// copies the spawner component onto it.
	/// </summary>
	AutomaticSpawnController cloneSpawner(AutomaticSpawnController spawner) {
		var generator = new GameObject();
		generator.name = spawner.name;
		generator.AddComponent<RectTransform>();

		var child0 = Instantiate(spawner.transform.GetChild(0), generator.transform, false);
		var child1 = Instantiate(spawner.transform.GetChild(1), generator.transform, false);
		child0.name = spawner.transform.GetChild(0).name;
		child1.name = spawner.transform.GetChild(1).name;

		return UniGOFunc.CopyComponent(spawner, generator.gameObject);
	}

	/// <summary>
	/// Anchors and offsets are copied only when the source has a RectTransform. Position is copied
	/// in world space, while rotation and scale are copied as local values.
	/// </summary>
	static void updateSameSize(Transform size, Transform target) {
		var sizeRect = size.GetComponent<RectTransform>();
		var targetRect = target.GetComponent<RectTransform>();
		
		if (sizeRect != null) {
			targetRect.offsetMax = sizeRect.offsetMax;
			targetRect.offsetMin = sizeRect.offsetMin;
			targetRect.anchorMin = sizeRect.anchorMin;
			targetRect.anchorMax = sizeRect.anchorMax;
		}
		target.position = size.position;
		target.localRotation = size.localRotation;
		target.localScale = size.localScale;
	}

	public void shareButton() {
		GlobalFunction.onePlayerShareScore();
	}

	/// <summary>
	/// Notifies the server of the exit before leaving; playerExit itself ignores repeat calls.
	/// </summary>
	public void backButton() {
		OnlineCountdownCommunicate.instance.playerExit();
		OnlineSceneManager.loadSelectMode();
	}
	
	public void countFinish() {
		OnlineCountdownCommunicate.instance.countFinish();
	}
}
