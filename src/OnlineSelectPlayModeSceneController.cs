/*
 * Opens the online menu. With a blank stored username it first asks for a name and saves it, then
 * shows mode selection, top players and the record; with a name already set it shows them at once.
 */
using UnityEngine;

public class OnlineSelectPlayModeSceneController : MonoBehaviour
{
    public OnlineSelectNameController selectNameView;
    public OnlineSelectModeController selectModeView;
    public OnlinePlayerRecordController playerRecord;
    public OnlineTopPlayerController topPlayer;

    // Use this for initialization
    void Start () {
        // A name of only spaces counts as blank here.
        if (FOnUsername.getUsername().Trim().Length == 0)
        {
            selectNameView.startPopup((string value)=>
                {
                    FOnUsername.setUsername(value);
                    selectModeView.show();
                    topPlayer.gameObject.SetActive(true);
                    playerRecord.gameObject.SetActive(true);
                });
        }
        else
        {
            selectModeView.show();
            topPlayer.gameObject.SetActive(true);
            playerRecord.gameObject.SetActive(true);
        }
	}

    public void backButton()
    {
        SceneManager.startMenu();
    }
}
