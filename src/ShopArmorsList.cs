/*
 * Runs the shop list of time-limited armors and stores which armor is owned and which is equipped.
 * Each list row reads the armor at its own sibling index from a static catalog, so rows must be in
 * the same order as the armors array. Ownership is a purchase timestamp per armor in PlayerPrefs;
 * an armor counts as owned while the seconds since that timestamp stay below its expiryTime. The
 * equipped index is also in PlayerPrefs, and getCurrentArmor falls back to the priciest
 * still-valid armor once the stored one has expired. After a buy, an equip or the end of a
 * countdown, every active row refreshes so all rows show the same state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopArmorItemController : MonoBehaviour
{
    public Text title;
    public Image image;
    public Text price;
    public Text expiryTime;
    public Text healthPercentage;
    public Transform infoGroup;
    public CountdownController countdownPrefab;
    public Transform buyButton;
    public Transform equipButton;

    RectTransform _rectTransform;
    public RectTransform m_rectTransform
    {
        get
        {
            if(_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            return _rectTransform;
        }
    }

    /// <summary>
    /// Countdown clone made by UpdateUI; it is destroyed at the start of each UpdateUI so a row
    /// never holds more than one.
    /// </summary>
    CountdownController cdPrefabChild;

    /// <summary>
    /// Coin label last shaken by buy, kept so OnDisable can strip its iTween components.
    /// </summary>
    GameObject shakenLabel;

    private void Awake()
    {
        // The prefab sits in the row as a template; it stays hidden and UpdateUI shows only its
        // clones.
        countdownPrefab.gameObject.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnEnable()
    {
        // Scrolls to this row only when its sibling index equals the catalog index of the
        // currently equipped armor.
        if(ShopArmorList.armors.ToList().IndexOf(ShopArmorList.getCurrentArmor()) == transform.GetSiblingIndex())
        {
            StartCoroutine(setAtView());
        }
        UpdateUI();
    }

    IEnumerator setAtView()
    {
        // Waits one frame so layout has set the rect sizes and positions read below.
        yield return null;
        ScrollRect scroll = GetComponentInParent<ScrollRect>();
        RectTransform viewPort = scroll.GetComponent<RectTransform>();
        Vector2 currentPos = transform.TransformPoint(m_rectTransform.rect.center);
        Vector2 viewPosMid = scroll.transform.TransformPoint(viewPort.rect.center);
        Vector2 viewPosMin = scroll.transform.TransformPoint(viewPort.rect.min);
        Vector2 viewPosMax = scroll.transform.TransformPoint(viewPort.rect.max);

        RectTransform contentTran = scroll.content.GetComponent<RectTransform>();
        Vector2 contentMin = contentTran.TransformPoint(contentTran.rect.min);
        Vector2 contentMax = contentTran.TransformPoint(contentTran.rect.max);

        // Horizontal distance the content must move to bring this row's center to the viewport
        // center; e.g. viewport middle at x=400 and row at x=700 gives -300, so the content moves
        // left.
        Vector2 subOffset = viewPosMid - currentPos;
        if (subOffset.x >= 0)
        {
            // Moving right is capped at the gap between the viewport's left edge and the content's
            // left edge, so the content's left edge never enters the viewport.
            subOffset.x = Mathf.Min(subOffset.x, viewPosMin.x - contentMin.x);
        }
        else
        {
            // Moving left is capped at the content hanging past the viewport's right edge; e.g.
            // -300 wanted with only 120 to spare moves the content by 120.
            subOffset.x = -Mathf.Min(Mathf.Abs(subOffset.x), contentMax.x - viewPosMax.x);
        }
        // Only x changes, so the vertical scroll position is kept.
        scroll.content.position = new Vector3(scroll.content.position.x + subOffset.x, scroll.content.position.y, scroll.content.position.z);
    }

    public void UpdateUI()
    {
        if(cdPrefabChild != null)
        {
            Destroy(cdPrefabChild.gameObject);
        }

        int index = transform.GetSiblingIndex();
        ShopArmorList.Armor armor = ShopArmorList.armors[index];

        title.text = armor.weaponTITLE;
        image.sprite = armor.getImage();
        price.text = armor.unlockPrice.ToString() + "   ";

        // Index 0 is the free entry with no bonus and no real expiry, so its info group is hidden.
        if (index != 0)
        {
            infoGroup.gameObject.SetActive(true);
            // expiryTime is in seconds; 36*60*60 = 129600 is shown as "36 hours".
            expiryTime.text = (armor.expiryTime / 60f / 60f).ToString() + " hours";
            healthPercentage.text = "+" + armor.healthPercentage + "%";
        }
        else
        {
            infoGroup.gameObject.SetActive(false);
        }

        // When never bought, the default "-1" makes this the whole clock in seconds, far above a
        // 36-hour expiry but below float.MaxValue, so index 0 always counts as owned and the
        // others count as unowned.
        float usedTime = armor.pref.getUsedTime();
        if (usedTime < armor.expiryTime)
        {
            if (index != 0)
            {
                // The clone goes under the template's parent, and its duration is the seconds left
                // before expiry.
                cdPrefabChild = Instantiate(countdownPrefab, countdownPrefab.transform.parent, false);
                cdPrefabChild.duration = armor.expiryTime - usedTime;
                // When time runs out, every row refreshes, so this one returns to the buy state
                // and getCurrentArmor can choose another armor.
                cdPrefabChild.onCountFinish.AddListener(() => {
                    UpdateUIAll();
                });
                cdPrefabChild.gameObject.SetActive(true);
            }
            buyButton.gameObject.SetActive(false);
            // Owned rows show equip except for the armor that is already equipped.
            if (ShopArmorList.armors.ToList().IndexOf(ShopArmorList.getCurrentArmor()) == index)
            {
                equipButton.gameObject.SetActive(false);
            }
            else
            {
                equipButton.gameObject.SetActive(true);
            }
        }
        else
        {
            // Reached when the armor has expired or was never bought.
            buyButton.gameObject.SetActive(true);
            equipButton.gameObject.SetActive(false);
        }
    }
    public void buy()
    {
        ShopArmorList.Armor armor = ShopArmorList.armors[transform.GetSiblingIndex()];
        // Without enough coins, the coin label shakes 8 units diagonally for 0.5 s and nothing is
        // bought.
        if(GamePref.getCoin() < armor.unlockPrice)
        {
            shakenLabel = GetComponentInParent<ShopCoinController>().coinLabel.gameObject;
            iTween.ShakePosition(shakenLabel, (Vector2.right+Vector2.up)*8f, 0.5f);
            StartCoroutine(destroyiTween(shakenLabel, 0.5f));
        }
        else
        {
            // Buying writes a new timestamp, so buying again restarts the full expiry time; the
            // armor is then equipped and every row refreshes.
            GamePref.addCoin(-armor.unlockPrice);
            armor.pref.buy();
            ShopCoinController coinController = GetComponentInParent<ShopCoinController>();
            coinController.updateCoinUI(0f, 0f);
            ShopArmorList.setCurrentArmor(ShopArmorList.armors.ToList().IndexOf(armor));
            UpdateUIAll();

            coinController.changedWeapon = true;
        }
    }
    public void equip()
    {
        ShopArmorList.Armor armor = ShopArmorList.armors[transform.GetSiblingIndex()];
        // Relies on UpdateUI showing this button only on owned rows that are not equipped.
        ShopArmorList.setCurrentArmor(ShopArmorList.armors.ToList().IndexOf(armor));
        UpdateUIAll();

        GetComponentInParent<ShopCoinController>().changedWeapon = true;
    }

    IEnumerator destroyiTween(GameObject goDestroy, float time)
    {
        // Real time, so the removal still happens when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(time);

        //remove ngay để trả về bountShake-rotation, bounceShake-position
        foreach (var destroyComponent in goDestroy.GetComponents<iTween>())
        {
            Destroy(destroyComponent);
        }
    }

    private void OnDisable()
    {
        if(shakenLabel != null)
        {
            // Stops a shake that is still running when the row is disabled.
            foreach (var destroyComponent in shakenLabel.GetComponents<iTween>())
            {
                Destroy(destroyComponent);
            }
        }
    }

    public static void UpdateUIAll()
    {
        // FindObjectsOfType returns only active rows; inactive ones refresh in OnEnable when shown
        // again.
        foreach (var item in FindObjectsOfType<ShopArmorItemController>())
        {
            item.UpdateUI();
        }
    }
}

public static class ShopArmorList
{
    

    public class Armor
    {
        public string name;
        public string weaponTITLE;
        public float healthPercentage;
        public float expiryTime;
        public int unlockPrice;

        ArmorPref _pref;
        public ArmorPref pref
        {
            get
            {
                // Each armor keeps its timestamp under its name plus "pref", e.g. "santapref".
                return _pref ?? (_pref = new ArmorPref(name + "pref"));
            }
        }

        public Sprite getImage()
        {
            // Loaded from Resources on each call, without caching.
            return Resources.Load<Sprite>("armor_" + name + "_image");
        }

        public StickmanArcherCharacter prefab()
        {
            return Resources.Load<StickmanArcherCharacter>("Stickman_"+name);
        }
    }

    static Armor[] _armors;
    public static Armor[] armors
    {
        get
        {
            // Built once on first access; the array order sets the row order and the meaning of
            // the stored index.
            return _armors ?? (_armors = new Armor[]
            {
                new Armor(){name = "none", weaponTITLE = "No hat", healthPercentage = 0, expiryTime = float.MaxValue, unlockPrice = 0},
                new Armor(){name = "santa", weaponTITLE = "Santa", healthPercentage = 10, expiryTime = 36f*60*60, unlockPrice = 5000},
                new Armor(){name = "xcap", weaponTITLE = "x Cap", healthPercentage = 12, expiryTime = 36f*60*60, unlockPrice = 8000},
                new Armor(){name = "witch", weaponTITLE = "Witch", healthPercentage = 15, expiryTime = 36f*60*60, unlockPrice = 11000},
            }) ;
        }
    }

    static string KEY_CURRENT_ARMOR = "currentArmor";
    public static Armor getCurrentArmor()
    {
        // GetInt returns 0 when the key is missing, which selects armor 0.
        var currentIndex = PlayerPrefs.GetInt(KEY_CURRENT_ARMOR);
        if(currentIndex <= 0 || currentIndex >= armors.Length)
        {
            return armors[0];
        }
        if(armors[currentIndex].pref.getUsedTime() < armors[currentIndex].expiryTime)
        {
            return armors[currentIndex];
        }
        // The stored armor has expired. Armor 0 always passes this filter, so the choice is the
        // highest-priced valid armor; e.g. Santa expired and Witch valid gives Witch. The stored
        // index is not rewritten.
        var armorsAvailable = armors.Where((m_armor)=>m_armor.pref.getUsedTime() < m_armor.expiryTime).ToArray();
        if(armorsAvailable.Length > 0)
        {
            // OrderBy is stable, so among equal prices the later catalog entry wins.
            var pickArmor = armorsAvailable.OrderBy((a)=>(float)a.unlockPrice).LastOrDefault();
            return pickArmor;
        }
        return armors[0];
    }
    public static void setCurrentArmor(int index)
    {
        // The index is not range-checked here; getCurrentArmor maps out-of-range values to armor
        // 0.
        PlayerPrefs.SetInt(KEY_CURRENT_ARMOR, index);
        PlayerPrefs.Save();
    }

    public class ArmorPref
    {
        readonly string key;
        public ArmorPref(string key)
        {
            this.key = key;
        }

        public float getBuyTime()
        {
            var now = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
            // Stored milliseconds converted to seconds; a missing key gives -0.001. long.Parse
            // throws on a non-numeric stored string.
            return long.Parse(PlayerPrefs.GetString(key, "-1"))/1000f;
        }

        public float getUsedTime()
        {
            var now = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
            // Uses the local clock; a timestamp later than now (clock moved back) is reported as
            // float.MaxValue, i.e. expired.
            var time = now - long.Parse(PlayerPrefs.GetString(key, "-1"));
            if(time < 0)
            {//not buy
                return float.MaxValue;
            }
            return time/1000f;
        }

        public void buy()
        {
            var now = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
            // Stored as a string because PlayerPrefs has no long type.
            PlayerPrefs.SetString(key ,now.ToString());
            PlayerPrefs.Save();
        }
    }
}
