/*
 * Plays the server side of a survival match inside one GameObject that is kept across scene loads.
 * StartGame creates that object, and _StartGame reports a 60-second finish time and hands back the
 * score, death and exit handlers. It also schedules coroutine timers for the competitor's points
 * and for the survival win. The handlers and timers share the scores through captured locals, and
 * a death, an exit or the win destroys the object.
 */
using UnityEngine;
using System.Collections;
using System;

public class FOnSurvivalSimulation : MonoBehaviour {

    #region Public

    /// <summary>
    /// Hands the player-score, dead and exit handlers back through ref parameters. A death before
    /// finishTime loses; the player still alive at finishTime wins.
    /// </summary>
    public void _StartGame(
        Action<FOnSurvival.SurvivalStartInformation> onSurvivalStart,
        ref Action<FOnSurvival.PlayerAddScoreInformation> onPlayerAddScore,
        Action<FOnSurvival.CompetitorScoreInformation> onCompetitorAddScore,
        ref Action onPlayerDead,
        Action<FOnSurvival.SurvivalFinishInformation> onSurvivalFinish,
        ref Action onPlayerExit,
        Action onNetworkFailure)
    {
        float finishTime = 60f;
        onSurvivalStart(new FOnSurvival.SurvivalStartInformation { finishTime = finishTime });

        // The handlers and timers below share these through closure capture, and each call of
        // _StartGame gets its own set.
        int myScore = 0, myHeadshot = 0, competitorScore = 0;

        onPlayerAddScore = (FOnSurvival.PlayerAddScoreInformation info) =>
        {
            myScore += info.playerScore;
            myHeadshot += (info.isHeadshot ? 1 : 0);
            Debug.Log("Push to server: add " + info.playerScore + " score point and isHeadshot=" + info.isHeadshot);
        };

        onPlayerExit = () =>
        {
            Debug.Log("Push to server: Player has exit suddenly");
            stopAllConnection();
        };

        // The competitor gains a point every 5 seconds until the finish.
        for (int sec = 0; sec < finishTime; sec += 5) {
            // With finishTime 60, sec runs 0, 5, …, 55, which makes twelve timers, so a player
            // alive to the end sees the competitor reach 12. Each timer gets sec as an argument
            // and keeps its own delay.
            this.delay(() =>
                {
                    competitorScore += 1;
                    onCompetitorAddScore(new FOnSurvival.CompetitorScoreInformation { competitorScore = competitorScore });
                },
                sec
            );
        }

        // Reports the scores gathered so far, then destroys the object, so only the first death,
        // exit or win is reported.
        Action<bool> finish = (bool win) =>
        {
            onSurvivalFinish(new FOnSurvival.SurvivalFinishInformation {
                win = win,
                playerScore = myScore,
                playerHeadshotCount = myHeadshot,
                competitorScore = competitorScore
            });
            stopAllConnection();
        };

        // For example, a death at 27 seconds comes after the timers at 0 to 25 have fired, so the
        // loss reports a competitor score of 6.
        onPlayerDead = () =>
        {
            Debug.Log("Push to server: Player is dead");
            finish(false);
        };

        // The win fires at 60 seconds unless a death or an exit destroyed the object first.
        this.delay(() =>
            {
                Debug.Log("Push to server: Player survived");
                finish(true);
            },
            finishTime
        );
    }

    private void stopAllConnection() {
        // Destroying the object also stops the pending timers.
        Destroy(this.gameObject);
    }
    #endregion


    #region Coroutine functions

    private void delay(Action task, float sec) {
        StartCoroutine(delayCoroutine(task, sec));
    }

    private IEnumerator delayCoroutine(Action task, float delay) {
        yield return new WaitForSeconds(delay);
        task();
    }

    #endregion


    /// <summary>
    /// Creates the object that hosts the timers. The ref parameters pass straight through, so the
    /// caller's own variables receive the handlers.
    /// </summary>
    public static void StartGame(
        Action<FOnSurvival.SurvivalStartInformation> onSurvivalStart,
        ref Action<FOnSurvival.PlayerAddScoreInformation> onPlayerAddScore,
        Action<FOnSurvival.CompetitorScoreInformation> onCompetitorAddScore,
        ref Action onPlayerDead,
        Action<FOnSurvival.SurvivalFinishInformation> onSurvivalFinish,
        ref Action onPlayerExit,
        Action onNetworkFailure)
    {
        var go = new GameObject("Survival Server Simulator");
        var fss = go.AddComponent<FOnSurvivalSimulation>();
        // Kept across scene loads until death, exit or the finish destroys it.
        DontDestroyOnLoad(fss.gameObject);
        fss._StartGame(onSurvivalStart, ref onPlayerAddScore, onCompetitorAddScore, ref onPlayerDead,
            onSurvivalFinish, ref onPlayerExit, onNetworkFailure);
    }
}
