/*
 * Runs matchmaking when the loading scene starts, sending the bet type and mode chosen earlier. On
 * a pairing it keeps the result for later scenes, takes the competitor's bet coin from the
 * player's coins, creates the matching communicate object and opens that game scene; on failure it
 * returns to mode selection.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class OnlineLoadingCommunicate :MonoBehaviour
{
	public static FOnFindCompetitor.FindCompetitorInformation.BetType betType;
	public static FOnFindCompetitor.FindCompetitorInformation.Type mode;
	public static FOnFindCompetitor.PairedInformation pairedInformation;

	/// <summary>
	/// Starts as an empty delegate so there is always something to call, and is passed by ref into
	/// findCompetitor below.
	/// </summary>
	public Action _cancelFind = delegate {
	};
	void Start ()
	{
		// A result panel leaves play frozen; matchmaking waits in game time, so set it running again.
		Time.timeScale = 1;
		FOnFindCompetitor.findCompetitor (new FOnFindCompetitor.FindCompetitorInformation ()
			{
				betType = betType,
				playMode = mode
			}, (FOnFindCompetitor.PairedInformation obj) => {
				pairedInformation = obj;
				GamePref.addCoin(-pairedInformation.theirBetcoin);
				if(mode == FOnFindCompetitor.FindCompetitorInformation.Type.Countdown)
				{
					new OnlineCountdownCommunicate ();
					OnlineSceneManager.loadCountdown();
				}
				else
				{
					new OnlineSurvivalCommunicate ();
					OnlineSceneManager.loadSurvival ();
				}
			}, delegate {
				OnlineSceneManager.loadSelectMode ();
			},ref _cancelFind);
	}

	public void cancelFind()
	{
		// Nulling it after the call makes a second cancel do nothing.
		if(_cancelFind != null)
		{
			_cancelFind ();
			_cancelFind = null;
		}
	}
}
