/*
 * Loads the stickman prefab named stickmanName from Resources in Awake and configures it. An
 * inactive or active child stickman is reused if present, otherwise the prefab is instantiated
 * under this object. It then applies facing, layer type, death handling, arrow forwarding, alert
 * flags and optional armor, and fires onInitialized either way, even if no prefab was found.
 */
using Firebase.Analytics;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class StickmanUpdater : MonoBehaviour
{
    /// <summary>
    /// Parallel layer tables: a part on enemyLayer[i] is moved to normal2Layer[i] or
    /// enemy2Layer[i], so the arrays must keep the same length and order.
    /// </summary>
    private int[] enemyLayer = { 5 };
    private int[] normal2Layer = { 8 };
    private int[] enemy2Layer = { 16 };
    public string stickmanName;
    public bool dieforCoin;
    [NonSerialized]
    public StickmanArcherCharacter stickman;
    public bool useArmor;
    public bool lowHealthAlert;
    public bool forceUseVideoReward = true;
    public bool normalType = true;
    public float healthScale = 1;

    public UnityEvent onInitialized = new UnityEvent();
    public ArrowController.ArrowEvent onArrowHit = new ArrowController.ArrowEvent();

    /// <summary>
    /// Setting this only stores the flag; setWatchRight also flips the controller's scale.
    /// </summary>
    public bool facingRight
    {
        get
        {
            return watchRight;
        }
        set
        {
            watchRight = value;
        }
    }
    public bool watchRight = true;
    public float onDieDestroyTime = 1f;
    public UnityEvent onDie = new UnityEvent();

    void Awake()
    {
        StickmanArcherCharacter prefab = Resources.Load<StickmanArcherCharacter>(stickmanName);
        if (prefab != null)
        {
            StickmanArcherCharacter stickman = GetComponentInChildren<StickmanArcherCharacter>(true);
            if (stickman == null)
            {
                stickman = Instantiate(prefab, transform, false);
                // FindIndex gives -1 when no weapon has a matching name.
                stickman.weaponID = WeaponPref.weapons.ToList().FindIndex(a => a.name.Equals(stickmanName));
            }
            // The field must be assigned before setWatchRight and updateType run, because both
            // read this.stickman.
            this.stickman = stickman;
            setWatchRight(watchRight);
            stickman.transform.localPosition = Vector3.zero;
            stickman.onDie.AddListener(onStickmanDie);
            stickman.dieforCoin = dieforCoin;
            updateType(normalType);
            stickman.gameObject.SetActive(true);

            // Forwards each archer hit to this object's onArrowHit so listeners can subscribe
            // without reaching into the spawned stickman.
            stickman.archer.onArrowHit.AddListener((force,arrow, collision) => {
                onArrowHit.Invoke(force, arrow, collision);
            });
            stickman.forceUseVideoReward = forceUseVideoReward;
            stickman.lowHealthAlert = lowHealthAlert;

            if (useArmor) {
                ShopArmorList.Armor currentArmor = ShopArmorList.getCurrentArmor();
                StickmanArcherCharacter armor = currentArmor.prefab();
                if (armor != null)
                    StickmanArmorUpdate.UpdateStickmanArmor(armor, stickman, healthScale);
            }
        }
        onInitialized.Invoke();
    }

    /// <summary>
    /// With an unmatched layer, IndexOf returns -1 and the part is left as it is.
    /// </summary>
    public void updateType(bool normal) {
        normalType = normal;
        Transform[] trans = stickman.GetComponentsInChildren<Transform>();
        foreach (Transform child in trans) {
            int index = Array.IndexOf(enemyLayer, child.gameObject.layer);
            if (index >= 0) {
                child.gameObject.layer = normal ? normal2Layer[index] : enemy2Layer[index];
            }
        }
        foreach (ObjectSwitchImage child in stickman.GetComponentsInChildren<ObjectSwitchImage>()) {
            if (normal)
                child.type1();
            else
                child.type2();
        }
    }

    public void setWatchRight(bool watchRight) {
        this.watchRight = watchRight;
        // The x scale of 1 or -1 mirrors the whole controller subtree to face right or left.
        stickman.GetComponentInChildren<StickmanArcherController>(true).transform.localScale = new Vector3(watchRight ? 1 : -1, 1, 1);
    }

    /// <summary>
    /// onDie always fires first; a negative onDieDestroyTime keeps the archer object, and the
    /// breakout effect is enabled only for a mortal stickman.
    /// </summary>
    void onStickmanDie()
    {
        onDie.Invoke();
        if (!stickman.immortal)
        {
            if (onDieDestroyTime >= 0)
                Destroy(stickman.archer.gameObject, onDieDestroyTime);
            var breakObj = GetComponentInChildren<ObjectBreakout>(true);
            breakObj.enabled = true;
        }
    }

}
