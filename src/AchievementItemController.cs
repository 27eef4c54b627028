/*
 * Shows one achievement row, found by achievementID in the shared list: its description, coin
 * reward, clamped progress text and bar, order number, and either a claim node or a to-do node.
 * UpdateView runs on every enable and after claim. Claim marks the reward picked, then refreshes
 * the parent list and all buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementItemController : MonoBehaviour {
    public int achievementID;

    void Awake() { }
    public void UpdateView() {
        var ach = ArchievementList.getInstance().archievementList[achievementID];
        var numberTexts = transform.Find("Count");
        transform.Find("Description").GetComponentInChildren<Text>().text = ach.archievementInterface.description();
        transform.Find("Coin").GetComponentInChildren<Text>().text = ach.archievementInterface.rewardCoin.ToString();
        var currentValue = ach.archievementInterface.CurrentKill.getValue();
        // Caps the shown count at the target, so 12 kills of 10 reads 10/10.
        numberTexts.GetComponentInChildren<Text>().text = "<color=\"#00ffff\">" + Mathf.Min(currentValue, ach.archievementInterface.NumberKill).ToString() + "</color>/" + ach.archievementInterface.NumberKill.ToString();
        // Keeps the fill fraction within 0..1, so 3 of 10 gives 0.3.
        numberTexts.Find("Process/Top").GetComponent<Image>().fillAmount = Mathf.Clamp(currentValue / (float)ach.archievementInterface.NumberKill, 0, 1);

        var todoNode = transform.Find("Nonclaim");
        var claimNode = transform.Find("Claim");

        transform.Find("Order").GetComponentInChildren<Text>().text = (ach.type + 1).ToString();
        // Once the reward is picked, the whole row hides and the claim and to-do nodes are left as
        // they were.
        if(ach.archievementInterface.isPickedRewardToday()) {
            gameObject.SetActive(false);
        } else if(currentValue >= ach.archievementInterface.NumberKill) {
            claimNode.gameObject.SetActive(true);
            todoNode.gameObject.SetActive(false);
        } else {
            claimNode.gameObject.SetActive(false);
            todoNode.gameObject.SetActive(true);
        }
    }

    void OnEnable() {
        UpdateView();
    }

    void OnDisable() { }

    public void claim() {
        var ach = ArchievementList.getInstance().archievementList[achievementID];
        ach.archievementInterface.setPicked();
        UpdateView();
        // The parent list and every achievement button redraw after a claim so none of them show
        // stale state. The lookup starts at the parent, which stays active while this item hides.
        transform.parent.GetComponentInParent<ArchievementController>().UpdateView();
        AchievementButtonController.UpdateButton();
    }
}
