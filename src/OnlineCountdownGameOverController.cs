using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Results panel for a countdown match; it fills itself from the finished match data as soon as it
/// starts.
/// </summary>
public class OnlineCountdownGameOverController:MonoBehaviour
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
		setValue (OnlineCountdownSceneController.instance.serverCommunicate.finishInform);

		// Play stays frozen while this panel shows; the Loading scene sets it running again.
		Time.timeScale = 0;
	}

	/// <summary>
	/// set value
	/// </summary>
	public void setValue (FOnCountdown.CountdownFinishInformation obj)
	{
		/// Do title
		if(obj.playerScore == obj.competitorScore)
		{
			title.text = "Draw Match";
		}
		else if(obj.playerScore > obj.competitorScore)
		{
			title.text = "You win";
		}
		else
		{
			title.text = "You lose";
		}

		// Do time
		time.text = CountdownController.secondsToString (OnlineCountdownSceneController.instance.countdownView.duration);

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
