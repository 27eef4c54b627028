/*
 * Builds an achievement list from one template row and shows one entry per achievement type. For
 * each type it shows the first entry whose reward is not yet picked today and hides the others.
 * The static helpers reuse any existing popup under a canvas, or load the "Achievement" resource
 * onto the canvas with the highest sorting order. Ads are turned off while the popup is enabled.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ArchievementController : MonoBehaviour
{
    Animator animator
    {
        get
        {
            if(this.m_animator == null)
            {
                this.m_animator = GetComponent<Animator>();
            }
            return this.m_animator;
        }
    }

    AchievementItemController[] items;

    void Awake()
    {
        // The inactive template is cloned once per achievement into the same parent, each clone
        // getting its index as achievementID, and is then destroyed. As a result items[i] matches
        // archievementList[i] in UpdateView.
        var prefab = this.transform.GetComponentInChildren<AchievementItemController>(true);
        prefab.gameObject.SetActive(false);

        this.items = new AchievementItemController[ArchievementList.getInstance().archievementList.Length];
        for(var i = 0; i < ArchievementList.getInstance().archievementList.Length; i ++)
        {
            items[i] = Instantiate(prefab, prefab.transform.parent, false);
            items[i].achievementID = i;
            items[i].gameObject.SetActive(true);
        }
        Destroy(prefab.gameObject);
    }

    public void UpdateView()
    {
        for(var i = 0; i < this.items.Length; i++)
        {
            // Groups every item with the same type as achievement i. With three achievements of
            // one type where the first is picked today, entry two is shown and refreshed and entry
            // three is hidden. A type whose entries are all picked today keeps its current
            // visibility.
            var filteredArchievements = items.Where(a => ArchievementList.getInstance().archievementList[a.achievementID].type == ArchievementList.getInstance().archievementList[i].type)
                .ToArray();
            var unpicked = filteredArchievements.Where(a => ! ArchievementList.getInstance().archievementList[a.achievementID].archievementInterface.isPickedRewardToday())
                .ToArray();

            if(unpicked.Length > 0)
            {
                unpicked[0].gameObject.SetActive(true);
                unpicked[0].UpdateView();
                for(var j = 1; j < unpicked.Length; j ++)
                {
                    unpicked[j].gameObject.SetActive(false);
                }
            }
        }
    }

    void OnEnable()
    {
        // Ads are hidden while the popup is enabled and shown again in OnDisable.
        GlobalFunction.showAds(false);
        UpdateView();
    }

    void OnDisable()
    {
        GlobalFunction.showAds(true);
    }

    private Animator m_animator;
    public void show()
    {
        this.gameObject.SetActive(true);
        this.animator.SetBool("show", true);
    }

    public void hide()
    {
        // Only clears the animator flag; the object stays active until deactive is called.
        this.animator.SetBool("show", false);
    }

    public void deactive()
    {
        this.gameObject.SetActive(false);
    }

    public static ArchievementController showAchievementPopup()
    {
        var popup = getAvailableAchievementPopup();
        if(popup == null)
        {
          var prefab =  Resources.Load<ArchievementController>("Achievement");
            // Ascending OrderBy followed by LastOrDefault picks the canvas with the highest
            // sortingOrder; the scene needs at least one Canvas, or the transform access throws.
            popup = Instantiate(prefab, FindObjectsOfType<Canvas>().OrderBy(x => x.sortingOrder).LastOrDefault().transform, false);
        }
        popup.transform.SetAsLastSibling();
        popup.show();

        return popup;
    }

    private static ArchievementController getAvailableAchievementPopup()
    {
        var canvases = FindObjectsOfType<Canvas>();
        foreach(var canvas in canvases)
        {
            // Passing true includes inactive popups, so a hidden one is reused instead of loading
            // a new copy.
            var popups = canvas.GetComponentsInChildren<ArchievementController>(true);
            foreach(var popup in popups)
            {
                return popup;
            }
        }

        return null;
    }


}
