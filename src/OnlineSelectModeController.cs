/*
 * Mode buttons store Countdown or Survival in OnlineLoadingCommunicate.mode for matchmaking to
 * read, then swap this panel for the bet view.
 */
using UnityEngine;

public class OnlineSelectModeController : MonoBehaviour
{
   
	public OnlineSelectBetController selectBetView;
	void Start ()
	{
		
	}

	public void show()
	{
		gameObject.SetActive(true);
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}
	
	public void Countdown()
	{
		OnlineLoadingCommunicate.mode = FOnFindCompetitor.FindCompetitorInformation.Type.Countdown;
		hide ();
		selectBetView.show();
	}

	public void Survival()
	{
		OnlineLoadingCommunicate.mode = FOnFindCompetitor.FindCompetitorInformation.Type.Survival;
		hide ();
		selectBetView.show();
	}
}
