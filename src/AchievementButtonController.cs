/*
 * Opens the achievement popup on click and hides the HighLight child whenever enabled or refreshed
 * through UpdateButton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AchievementButtonController : MonoBehaviour {
    void Start() { }
    public void showAchievement() {
        ArchievementController.showAchievementPopup();
    }
    void OnEnable() {
        UpdateContent();
    }
    public void UpdateContent() {
        transform.Find("HighLight").gameObject.SetActive(false);
    }

    public static void UpdateButton() {
        // FindObjectsOfType returns only active instances, so inactive buttons refresh in OnEnable
        // instead.
        var achievementControllers = GameObject.FindObjectsOfType<AchievementButtonController>();
        foreach(var t in achievementControllers) {
            t.UpdateContent();
        }
    }
}
