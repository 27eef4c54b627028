/*
 * Drives one weapon card in the shop. Awake fills the name, preview sprite, price and stat widgets
 * from WeaponPref.weapons at WeaponID, and updateUI switches between the locked panel and the
 * owned panel with its active mark or activate button. Buying spends coins through
 * WeaponProperty.buy, makes the weapon active and notifies the parent ShopCoinController. Every
 * purchase or activation refreshes all active cards, since only one weapon can be active at a
 * time. When enabled, the active card scrolls horizontally toward the center of its ScrollRect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class WeaponItemController : MonoBehaviour
{
    public int WeaponID;

    private RectTransform _rectTransform;

    public RectTransform rectTransform
    {
        get
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform> ();
            }

            return _rectTransform;
        }

    }

    WeaponPref.WeaponProperty info;
    Transform locked;
    Transform enabled;
    GameObject shakenLabel;

    private void Awake ()
    {
        // WeaponID must be set before Awake and must be a valid index into WeaponPref.weapons; the
        // card's texts and images are filled only here.
        info = WeaponPref.weapons[WeaponID];

        transform.Find ("Name").GetComponentInChildren<Text> ().text = info.name;

        Sprite previewImage = Resources.Load<Sprite> ("img_" + info.previewImageName);

        locked = transform.Find ("Locked");
        enabled = transform.Find ("Enabled");

        locked.Find ("Image").GetComponent<Image> ().sprite =
                    previewImage;

        enabled.Find ("Image").GetComponent<Image> ().sprite =
                    previewImage;

        locked.Find ("Buy/Cost").GetComponentInChildren<Text> (true).text =
            info.price.ToString () + "   ";

        Transform infoGroup = transform.Find ("Info");
        infoGroup.Find ("Damage/Value/Image").GetComponent<Image> ().fillAmount = info.damageValue;
        infoGroup.Find ("Delay/Value").GetComponentInChildren<Text> ().text = info.delay;
        infoGroup.Find ("Power/Value").GetComponentInChildren<Text> ().text = info.powerText;

    }

    private void Start ()
    {
        updateUI ();
    }

    private void OnEnable ()
    {
        // Awake runs before the first OnEnable, so info is already set here.
        if (info.isActive ())
        {
            StartCoroutine (setAtView ());
        }

        updateUI ();
    }
    IEnumerator setAtView ()
    {

        // Measures positions one frame after enabling rather than at once.
        yield return null;

        ScrollRect scrollView = GetComponentInParent<ScrollRect> ();
        RectTransform scrollViewRect = scrollView.GetComponent<RectTransform> ();

        Vector2 itemCenterPositionInScroll = transform.TransformPoint (rectTransform.rect.center);

        Vector2 targetCenterPositionInScroll = scrollView.transform.TransformPoint (scrollViewRect.rect.center);

        Vector2 scrollViewBoundMin = scrollView.transform.TransformPoint (scrollViewRect.rect.min);
        Vector2 scrollViewBoundMax = scrollView.transform.TransformPoint (scrollViewRect.rect.max);

        var scrollContent = scrollView.content.GetComponent<RectTransform> ();

        Vector2 contentBoundMin = scrollContent.TransformPoint (scrollContent.rect.min);
        Vector2 contentBoundMax = scrollContent.TransformPoint (scrollContent.rect.max);

        // diff is the world-space shift that would put the card's center on the viewport's center;
        // only its x part is applied.
        Vector2 diff = targetCenterPositionInScroll - itemCenterPositionInScroll;

        // The shift is clamped so the content edge stops at the viewport edge; e.g. a diff.x of
        // 300 with the content's left edge 120 past the viewport's left edge gives 120.
        if (diff.x >= 0)
        {
            diff.x = Mathf.Min (diff.x, scrollViewBoundMin.x - contentBoundMin.x);
        }
        else
        {
            diff.x = -Mathf.Min (Mathf.Abs (diff.x), contentBoundMax.x - scrollViewBoundMax.x);
        }

        scrollView.content.position = new Vector3 (scrollView.content.position.x + diff.x,
            scrollView.content.position.y,
            scrollView.content.position.z);

    }

    void updateUI ()
    {
        if (info.isTakeOwn ())
        {
            locked.gameObject.SetActive (false);
            enabled.gameObject.SetActive (true);

            var activedMark = enabled.Find ("ActiveMark");
            var activeButton = enabled.Find ("ActiveButton");
            activedMark.gameObject.SetActive (info.isActive ());
            activeButton.gameObject.SetActive (!info.isActive ());
        }
        else
        {
            locked.gameObject.SetActive (true);
            enabled.gameObject.SetActive (false);
        }
    }

    public void buyButtonClicked ()
    {

        // buy returns false when coins are short, leaving ownership and coins unchanged.
        if (info.buy ())
        {
            FirebaseAnalytics.LogEvent ("waeponshop", "weaponname", info.name);
            info.setActive ();

            var shopController = GetComponentInParent<ShopCoinController> ();
            // Tells the parent shop to refresh its coin display and records that the weapon
            // changed.
            shopController.updateCoinUI (0, 0);
            shopController.changedWeapon = true;

            updateUIAll ();

        }
        else
        {

            // On a failed purchase, the parent shop's coin label shakes for 0.5 s, and then its
            // iTween components are destroyed.
            shakenLabel = GetComponentInParent<ShopCoinController> ().coinLabel.gameObject;

            iTween.ShakePosition (
                shakenLabel,
                new Vector2 (8f, 8f),
                0.5f

            );
            StartCoroutine (destroyiTween (shakenLabel, 0.5f));
        }
    }

    private IEnumerator destroyiTween (GameObject obj, float time)
    {
        yield return new WaitForSecondsRealtime (time);

        foreach (var go in obj.GetComponents<iTween> ())
        {
            Destroy (go);
        }

    }

    /// <summary>
    /// Deactivating the card's object stops the cleanup coroutine, so any shake components on the
    /// label are removed here instead.
    /// </summary>
    private void OnDisable ()
    {

        if (shakenLabel != null)
        {
            foreach (var go in shakenLabel.GetComponents<iTween> ())
            {
                Destroy (go);
            }

        }

    }

    public void activeButtonClicked ()
    {
        info.setActive ();

        updateUIAll ();
        var shopController = GetComponentInParent<ShopCoinController> ();
        shopController.changedWeapon = true;

    }

    void updateUIAll ()
    {
        // FindObjectsOfType returns only active cards; inactive ones refresh on their next
        // OnEnable.
        var all = FindObjectsOfType<WeaponItemController> ();

        for (int i = 0; i < all.Length; i++)
        {
            all[i].updateUI ();
        }
    }
}
