/*
 * Bridges the survival match's server callbacks and the scene. The constructor clears the shared
 * action queue, publishes itself as instance and hands FOnSurvival.StartGame a set of callbacks.
 * Incoming server events only queue work on OnlineSurvivalSequeneAction, so start, score, finish
 * and failure handling runs later from that component's update loop. Outgoing score, death and
 * exit go through delegate fields passed by ref, which StartGame can replace. The instance must
 * exist before OnlineSurvivalSceneController.Awake copies it, and isFinishFight stops death or
 * exit from being sent once the fight has ended.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OnlineSurvivalCommunicate
{
    public static OnlineSurvivalCommunicate instance;

    public float startTime;
    public float loadFinishTime;
    public FOnSurvival.SurvivalStartInformation startInfo;
    [NonSerialized] public FOnSurvival.SurvivalFinishInformation finishInfo;
    private Action<FOnSurvival.PlayerAddScoreInformation> _addScore;
    private Action _serverDeadAction;
    private Action _serverExitAction;
    bool isFinishFight;

    public OnlineSurvivalCommunicate()
    {
        // Drops actions still queued from an earlier match so they cannot run against this scene.
        OnlineSurvivalSequeneAction.clearAll();

        instance = this;
        startTime = Time.realtimeSinceStartup;

        Action<FOnSurvival.SurvivalStartInformation> _startAction =
            (info) =>
            {
                startInfo = info;

                OnlineSurvivalSequeneAction.addAction(() =>
                {
                    loadFinishTime = Time.realtimeSinceStartup;
                    OnlineSurvivalSceneController.instance.scoreView.initContent();
                });
            };

        // No-op placeholders, here and for the dead and exit senders; passing them by ref lets
        // StartGame swap in real senders, and callers never invoke a null delegate.
        _addScore = (info) => { };

        Action<FOnSurvival.CompetitorScoreInformation> _competitorAddScore =
            (info) =>
            {
                OnlineSurvivalSequeneAction.addAction(() =>
                {
                    OnlineSurvivalSceneController.instance.scoreView.setCompetitorScore(info.competitorScore);
                });
            };

        _serverDeadAction = () => { };

        Action<FOnSurvival.SurvivalFinishInformation> _finishFight =
            (info) =>
            {
                OnlineSurvivalSequeneAction.addAction(() =>
                {
                    // Set inside the queued action, so a playerExit or playerDead made before this
                    // runs can still report.
                    isFinishFight = true;

                    int betCoin = OnlineLoadingCommunicate.pairedInformation.theirBetcoin;
                    int earnCoin = 0;
                    if (info.win)
                    {
                        // Win bonus scales with the bot ratio. For example, theirBetcoin 100 and
                        // botWinRatio 30 give bonusCoin 70, so 170 coins are paid.
                        int bonusCoin = Mathf.RoundToInt((1f - FOnFindCompetitor.botWinRatio / 100f) * betCoin);
                        earnCoin = betCoin + bonusCoin;
                        GamePref.addCoin(earnCoin);
                    }
                    else
                    {
                        earnCoin = 0;
                    }
                    finishInfo = info;
                    // A loss pays 0 coins; the game-over menu reads this static when it appears 2
                    // realtime seconds later.
                    OnlineSurvivalGameOverController.totalCoin = earnCoin;
                    OnlineSurvivalSceneController.instance.gameOver(2);
                });
            };

        _serverExitAction = () => { };

        Action _networkFailure = () =>
        {
            OnlineSurvivalSequeneAction.addAction(backToSelectMode);
        };

        FOnSurvival.StartGame(_startAction, ref this._addScore, _competitorAddScore, ref _serverDeadAction, _finishFight, ref _serverExitAction, _networkFailure);
    }

    /// <summary>
    /// Reports exit at most once, and not after a death or a processed finish.
    /// </summary>
    public void playerExit()
    {
        if (isFinishFight)
            return;
        isFinishFight = true;
        _serverExitAction();

    }

    public void addScore(bool headshot)
    {
        // Headshots count 2 and others 1, the same weights the scene controller uses for its
        // displayed score.
        _addScore(new FOnSurvival.PlayerAddScoreInformation()
        {
            playerScore = headshot ? 2 : 1,
            isHeadshot = headshot
        });
    }

    public void playerDead()
    {
        if (isFinishFight)
            return;
        isFinishFight = true;

        _serverDeadAction();
    }

    static void backToSelectMode()
    {
        OnlineSurvivalSceneController.instance.backButton();
    }
}
