/*
 * Simulates a countdown match locally in place of a server. A static entry point spawns a
 * GameObject that persists across scene loads and carries this component. The component reports
 * the start at once and schedules competitor score ticks as coroutines. It hands score, exit and
 * finish handlers back to the caller through ref parameters. The exit and finish handlers destroy
 * the object, which also ends any competitor ticks still pending.
 */
using UnityEngine;
using System.Collections;
using System;

public class FOnCountdownSimulation : MonoBehaviour {

	// Use this for initialization
	void Start () {
			
	}

	#region Public

	/// <summary>
	/// Hands the player-score, sudden-exit and count-finish handlers back through ref parameters.
	/// They share the locals declared below, so totals build up across calls until the finish
	/// handler reads them.
	/// </summary>
	public void _StartGame (
        Action<FOnCountdown.CountdownStartInformation> onCountdownStart,
        ref Action<FOnCountdown.PlayerAddScoreInformation> onPlayerAddScore,
        Action<FOnCountdown.CompetitorScoreInformation> onCompetitorAddScore,
        ref Action onPlayerExitSuddenly,
        Action<FOnCountdown.CountdownFinishInformation> onCountdownFinish,
        ref Action onCountFinish,
        Action onNetworkFailure)
	{
		onCountdownStart(new FOnCountdown.CountdownStartInformation { RemainingTime = 1.0f });

		// myScore and myHeadshot change only through the returned score handler, and
		// competitorScore changes only through the scheduled ticks.
		int myScore = 0, myHeadshot = 0, competitorScore = 0;

		onPlayerAddScore = (FOnCountdown.PlayerAddScoreInformation info) =>
		{
			myScore += info.addScore;
			// Each headshot adds one to the count, however many points the hit scored.
			myHeadshot += (info.isHeadshot ? 1 : 0);

			Debug.Log("Push to server: add " + info.addScore + " score point and isHeadshot=" + info.isHeadshot);
		};

		onPlayerExitSuddenly = () =>
		{
			Debug.Log ("Push to server: Player has exit suddenly");
            stopAllConnection();
		};

		// Schedules 36 ticks at 0, 5, ..., 175 seconds, each adding one to the competitor total,
		// so the reported total reaches 36 if the object lives that long.
		for (int sec = 0; sec < 3 * 60; sec += 5) {
			this.delay (() =>
				{
					competitorScore += 1; 
					onCompetitorAddScore(new FOnCountdown.CompetitorScoreInformation { totalScore = competitorScore });
				},
				sec
			);
		}

		onCountFinish = () =>
		{
			Debug.Log ("Push to server: Countdown completed");
			onCountdownFinish(new FOnCountdown.CountdownFinishInformation { 
				playerScore = myScore,
				playerHeadshotCount = myHeadshot,
				competitorScore = competitorScore,
				result = FOnCountdown.CountdownFinishInformation.Result.Win
			});
            // Destroying the object ends the competitor ticks that have not fired yet, so calling
            // the finish handler before 175 seconds freezes the competitor total.
            stopAllConnection();
		};
	}
   
    private void stopAllConnection() {
        Destroy(this.gameObject);
    }
    #endregion


    #region Coroutine functions

    private void delay(Action task, float sec) {
        StartCoroutine(delayCoroutine (task, sec));
    }

    /// <summary>
    /// Waits the given seconds in scaled game time, then runs the task once; the task does not run
    /// if the object is destroyed first.
    /// </summary>
    private IEnumerator delayCoroutine(Action task, float delay) {
        yield return new WaitForSeconds(delay);
        task();
    }

    #endregion


    public static void StartGame(
        Action<FOnCountdown.CountdownStartInformation> onCountdownStart, 
        ref Action<FOnCountdown.PlayerAddScoreInformation> onPlayerAddScore, 
        Action<FOnCountdown.CompetitorScoreInformation> onCompetitorAddScore, 
        ref Action onPlayerExitSuddenly,
        Action<FOnCountdown.CountdownFinishInformation> onCountdownFinish, 
        ref Action onCountFinish,
        Action onNetworkFailure)
	{
		var go = new GameObject("Countdown Server Simulator");
		var fcs = go.AddComponent<FOnCountdownSimulation>();
        // Keeps the simulator alive across scene loads so the scheduled ticks and handlers outlive
        // a scene change.
        DontDestroyOnLoad(fcs.gameObject);
        // ref passes the caller's handler variables through, so after this returns they hold the
        // score, exit and finish handlers built by the instance.
        fcs._StartGame(onCountdownStart, ref onPlayerAddScore, onCompetitorAddScore, ref onPlayerExitSuddenly,
            onCountdownFinish, ref onCountFinish, onNetworkFailure);
	}
}
