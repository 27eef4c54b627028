/*
 * Runs a practice round while matchmaking goes on: it spawns the player's archer and respawns it
 * two seconds after each death with a shield burst. As the score climbs, milestones in addScore
 * make the automatic enemies move and shoot harder, give one of them super health and, at 20,
 * split the single spawner into two. Awake resets the static instance, playing flag and enemy
 * tuning, since static values outlive a scene.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class OnlineLoadingSceneController:MonoBehaviour
{
	private int score = 0;
	private int startingScore;
	/// <summary>
	/// score which reward provided
	/// </summary>
	private int[] _rewardScores;
    public Transform playerPrefab;
    [NonSerialized]
    public StickmanArcherCharacter player;
    public static bool playing;
	[NonSerialized]
	public int collectedCoin = 0;

   
	/// <summary>
	/// Built on first read: slot 0 is -1, slot 1 a random score from 11 to 29, and slot i (2 to 50)
	/// is at least (i-1)*30 and at least slot 1 plus 15, but below i*30. With slot 1 at 20, slot 2
	/// falls in 35 to 59 and slot 3 in 60 to 89.
	/// </summary>
	private int[] rewardScores
	{
		get
		{
			if (_rewardScores == null)
			{
				_rewardScores=new int[51];
				_rewardScores[0] = -1;
				_rewardScores[1] = Random.Range(11,30);
				for (var i = 2; i < _rewardScores.Length; i++)
				{
					_rewardScores[i] = Random.Range(Mathf.Max(_rewardScores[1]+15,(i-1)*30),i*30);
				}
			}
			return _rewardScores;
		}
	}

    public static OnlineLoadingSceneController instance;
    [NonSerialized]
    public Transform playingStickman;

    void Awake()
    {
        instance = this;
        playing = true;
        Application.targetFrameRate = 60;

        startingScore = GamePref.getScore();
		
		// Puts the static enemy tuning back to its opening values so a new round does not start at
		// the last round's difficulty.
		AutomaticStickmanController.perfectShotCountMin = 3;
		AutomaticStickmanController.perfectShotCountMax = 6;
		AutomaticStickmanController.shootDelay = 4.5f;
    }

    void Start()
    {
        StartCoroutine(UniGOFunc.endFrameCoroutine(() =>
			{
				generatePlayer();
			}));
    }

    private bool firstGenerated = true;

    [NonSerialized]
    public bool playerAlive;
    
    private void generatePlayer()
    {
        playerAlive = true;

        // An archer that is still alive stays, so a repeated call adds no second one.
        if (player != null && player.archer != null && player.archer.alive)
        {
            return;
        }

        Transform newPlayer = Instantiate(playerPrefab, playerPrefab.parent, false);
        newPlayer.SetSiblingIndex(playerPrefab.GetSiblingIndex());

        StickmanUpdater stickmanUpdater = newPlayer.GetComponentInChildren<StickmanUpdater>(true);
        stickmanUpdater.stickmanName = WeaponPref.getCurrentActiveWeapon().name;

        newPlayer.GetComponentInChildren<DragConsoleController>(true).onDie.AddListener(onPlayerDie);
        // The old player and any dead archers on the StickmanA layer are destroyed only once the
        // new stickman finishes initializing.
        stickmanUpdater.onInitialized.AddListener(() =>
            {
                if (player != null)
                {
                    Destroy(player.transform.parent
                        .parent.gameObject);
                    var archers = FindObjectsOfType<StickmanArcherController>();
					foreach(var j in archers)
					{
						if(!j.alive && j.gameObject.layer==LayerMask.NameToLayer("StickmanA"))
						{
							Destroy (j.gameObject);
						}
					}
                }
                player = stickmanUpdater.stickman;
                // Only respawns get the shield; the scene's first spawn does not.
                if (!firstGenerated)
                {
                    StartCoroutine(addShield(stickmanUpdater.stickman));
                }
                firstGenerated = false;
            });
        newPlayer.gameObject.SetActive(true);

        playingStickman = newPlayer;
    }

	public void playerArrowHit(float damage,ArrowController bullet,Collision2D col)
	{
		if(this.gameObject == null || !this.gameObject.activeInHierarchy)return;

		if(col.collider.GetComponentInParent<StickmanArcherCharacter> () != null)
		{
			playing = true;
		}
	}

	/// <summary>
	/// Applies a 5 second shield four times, each about 0.1 seconds plus a frame apart.
	/// </summary>
	IEnumerator addShield(StickmanArcherCharacter player)
	{
		player.addShield (true, 5f);
		yield return new WaitForSeconds (0.1f);
		yield return new WaitForEndOfFrame ();
		player.addShield (true, 5f);
		yield return new WaitForSeconds (0.1f);
		yield return new WaitForEndOfFrame ();
		player.addShield (true, 5f);
		yield return new WaitForSeconds (0.1f);
		yield return new WaitForEndOfFrame ();
		player.addShield (true, 5f);
	}

	public void addScore(int a)
	{
		// Points are ignored while playing is false. Milestones use equality, so each fires only
		// when the running score lands exactly on its value.
		if(!playing)return;
		score+=a;

		if(score == 4)
		{
			foreach(var i in FindObjectsOfType<AutomaticSpawnController>())
			{
				i.isStickmanMove = true;
			}
		}
		if(score == 12)
		{
			// Both the live stickman and the prefab's get a mover, so respawns cloned from the
			// prefab move too.
			moveStickarcher (player.GetComponentInParent<StickmanUpdater>());
			moveStickarcher (playerPrefab.GetComponentInChildren<StickmanUpdater> (true));
		}

		#region Adjustment Difficulty
		// Perfect-shot range narrows from 3–6 to 2–4 at 4, 1–3 at 10, 1–2 at 15 and 1 at 20; shot
		// delay drops from 4.5 to 3.5 at 10 and 3.0 at 30.
		if(score == 4)
		{
			AutomaticStickmanController.perfectShotCountMin = 2;
			AutomaticStickmanController.perfectShotCountMax = 4;
		}
		
		if(score == 10)
		{
			AutomaticStickmanController.perfectShotCountMin = 1;
			AutomaticStickmanController.perfectShotCountMax = 3;
		}

		if(score == 15)
		{
			AutomaticStickmanController.perfectShotCountMin = 1;
			AutomaticStickmanController.perfectShotCountMax = 2;
		}

		
		if(score == 20)
		{
			AutomaticStickmanController.perfectShotCountMin = 1;
			AutomaticStickmanController.perfectShotCountMax = 1;
		}
		
		if(score == 10)
		{
			AutomaticStickmanController.shootDelay = 3.5f;
		}
		
		if(score == 30)
		{
			AutomaticStickmanController.shootDelay = 3.0f;
		}
		if(score == 50)
		{
			stickmanSuperHealth ();
		}
		if(score == 60)
		{
			stickmanSuperHealth ();
		}

		#endregion
		if(score == 20)
		{
			twoStickman ();
		}
	}

	public bool hasReward(int a)
	{
		return rewardScores.Contains(a);
	}

	public int getCurrentPlayingScore()
	{
		return score;
	}

	private void moveStickarcher(StickmanUpdater stickmanUpdater)
	{
		// The move point keeps its height and depth but takes the stickman's current x; moving
		// stops when that stickman dies.
		MovableObject moveScript = stickmanUpdater.gameObject.AddComponent<MovableObject> ();
		moveScript.speed = 120;
		moveScript.loopType = iTween.LoopType.pingPong;
		
		Transform movePoint = stickmanUpdater.transform.parent.Find ("StickmanMovePoint");
		movePoint.position = new Vector3 (stickmanUpdater.transform.position.x, movePoint.position.y, movePoint.position.z);
		moveScript.points = movePoint;

		stickmanUpdater.onDie.AddListener(()=>
			{
				moveScript.stopMove ();
			});
	}

	public void onPlayerDie()
	{
		// generatePlayer sets playerAlive back to true when the two second delay ends.
		playerAlive = false;
		StartCoroutine (delayCoroutine (()=>
			{
				generatePlayer();
			}, 2f));
	}

	IEnumerator delayCoroutine(Action action,float time)
	{
		yield return new WaitForSeconds (time);
		action ();
	}

	public void toStartMenu()
	{
		SceneManager.startMenu ();
	}

	public void resetGame()
	{
		SceneManager.resetCurrentScene ();
	}

	public Transform find(string name)
	{
		// Returns the first match under any canvas, or null when none has it.
		foreach(var j in FindObjectsOfType<Canvas>())
		{
			Transform t = j.transform.Find (name);
			if(t != null)
			{
				return t;
			}
		}
		return null;
	}
	private void stickmanSuperHealth()
	{
		// Stops at the first spawner whose superHealth reports true, so later spawners are not
		// asked.
		foreach(var j in FindObjectsOfType<AutomaticSpawnController>())
		{
			if (j.superHealth ())
			{
				break;
			}
		}
	}

	private bool createTwoStickman = false;
	
	void twoStickman()
	{
		// The flag is set before the marker lookup, so this is tried once even when
		// TwoAutomaticStickman is missing.
		if (createTwoStickman)
		{
			return;
		}
		createTwoStickman = true;

		GameObject dummyStickmanObject = GameObject.Find ("TwoAutomaticStickman");
		if (dummyStickmanObject == null)
		{
			return;
		}
		Transform dummyStickman = dummyStickmanObject.transform;

		var found = FindObjectOfType<AutomaticSpawnController> ();
		var clone = cloneSpawner (found);
		clone.transform.SetParent (dummyStickman);
		var clone2 = Instantiate(clone.transform,clone.transform.parent,false).GetComponent<AutomaticSpawnController>();

		// Read after clone became the marker's last child, so children 0 and 1 are the marker's
		// own placeholders; clone takes the second's place, clone2 the first's.
		RectTransform rt = dummyStickman.GetChild (0).GetComponent<RectTransform> ();
		RectTransform rt2 = dummyStickman.GetChild (1).GetComponent<RectTransform> ();

		updateSameSize (rt2, clone.transform);
		updateSameSize (rt, clone2.transform);
		dummyStickman.name = dummyStickman.name + "[Updated]";

		// The original spawner component goes at once, its object after 10 seconds.
		Destroy (found.gameObject,10);
		Destroy (found);
		Destroy (rt.gameObject);
		Destroy (rt2.gameObject);
	}

	AutomaticSpawnController cloneSpawner(AutomaticSpawnController spawn)
	{
		// The new object gets a RectTransform and copies of the spawner's first two children under
		// their own names.
		GameObject newGameObj = new GameObject ();
		newGameObj.name = spawn.name;

		newGameObj.AddComponent<RectTransform> ();
		Transform child1 = Instantiate (spawn.transform.GetChild(0), newGameObj.transform, false);
		Transform child2 = Instantiate (spawn.transform.GetChild(1), newGameObj.transform, false);
		child1.name = spawn.transform.GetChild(0).name;
		child2.name = spawn.transform.GetChild(1).name;

		return UniGOFunc.CopyComponent (spawn, newGameObj.gameObject);
	}

	static void updateSameSize(Transform size,Transform target)
	{
		RectTransform sizeRect = size.GetComponent<RectTransform> ();
		RectTransform targetRect = target.GetComponent<RectTransform> ();

		// Anchors and offsets are copied only from a RectTransform source; position, rotation and
		// scale are always copied.
		if (sizeRect != null)
		{
			targetRect.offsetMax = sizeRect.offsetMax;
			targetRect.offsetMin = sizeRect.offsetMin;
			targetRect.anchorMin = sizeRect.anchorMin;
			targetRect.anchorMax = sizeRect.anchorMax;
		}
		target.position = size.position;
		target.localRotation = size.localRotation;
		target.localScale = size.localScale;
	}

	public void shareButton()
	{
		GlobalFunction.onePlayerShareScore ();
	}

	public void backButton()
	{
		FindObjectOfType<OnlineLoadingCommunicate> ()._cancelFind ();
		OnlineSceneManager.loadSelectMode ();
	}
}
