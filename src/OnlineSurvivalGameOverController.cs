using UnityEngine;
using UnityEngine.UI;

public class OnlineSurvivalGameOverController:MonoBehaviour
{
	/// <summary>
	/// coin to multiply my score if win online
	///	give some coin if I lose but not to much to preventing chat
	/// </summary>
	public static float totalCoin = 0;


	public Text title;
	public Text time;
	public Text playerName;
	public Text playerScore;
	public Text playerHeadshot;
	public Text competitorName;
	public Text competitorScore;
	public Text competitorHeadshot;
	public Text betCoin;
	public Transform betCoinGameObject;

	void Start ()
	{
		setValue (OnlineSurvivalSceneController.instance.serverCommunicate.finishInfo);

		// Play stays frozen while this panel shows; the Loading scene sets it running again.
		Time.timeScale = 0;
	}

	/// <summary>
	/// set value
	/// </summary>
	public void setValue (FOnSurvival.SurvivalFinishInformation obj)
	{
		/// Do title
		if(obj.win)
		{
			title.text = "You win";
		}
		else
		{
			title.text = "You died";
		}

		// Do time
		time.text = OnlineSurvivalSceneController.instance.countupView.text.text;

		// Do chat name
		playerName.text = FOnUsername.getUsername ();

		/// Do other chat information
		playerScore.text = obj.playerScore.ToString();
		playerHeadshot.text = obj.playerHeadshotCount.ToString ();
		competitorName.text = OnlineLoadingCommunicate.pairedInformation.competitorName;
		competitorScore.text = obj.competitorScore.ToString ();
		competitorHeadshot.text = obj.competitorHeadshotCount.ToString ();
		// Zero or negative coin hides the coin row rather than showing "0".
		if(totalCoin <= 0f)
		{
			betCoinGameObject.gameObject.SetActive (false);
		}
		else
		{
			betCoin.text = totalCoin.ToString ();
		}
	}

	public void replayButton()
	{
		OnlineSceneManager.loadLoading ();
	}

	public void homeButton()
	{
		OnlineSceneManager.loadSelectMode ();
	}

	public void shareButton()
	{
	}
}
