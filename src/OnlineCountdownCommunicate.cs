/*
 * Connects a running match to the countdown scene. The constructor clears
 * OnlineCountdownSequeneAction, stores itself as the static instance and passes event handlers to
 * FOnCountdown.StartGame. The start, competitor-score, finish and back handlers queue their scene
 * work through OnlineCountdownSequeneAction.addAction. The handlers for score, count-finish and
 * quit are passed by ref, so StartGame can replace them; addScore, countFinish and playerExit call
 * whatever is stored there afterwards. The scene controller copies instance in Awake, so an object
 * must exist before the scene loads.
 */
using System;
using UnityEngine;
using Target.Custom;

public class OnlineCountdownCommunicate {
	public static OnlineCountdownCommunicate instance;

	private Action<FOnCountdown.PlayerAddScoreInformation> playerAddScore;
	private Action countFinishAction;
	private Action quitGameAction;
	
	public FOnCountdown.CountdownStartInformation startInform;
	[NonSerialized]
	public FOnCountdown.CountdownFinishInformation finishInform;

	/// <summary>
	/// These flags make countFinish and playerExit one-shot; later calls return without invoking
	/// anything.
	/// </summary>
	private bool hasCountFinish = false;
	private bool hasQuitGame = false;
	
	public OnlineCountdownCommunicate() {
		OnlineCountdownSequeneAction.clearAll();

		instance = this;
		Action<FOnCountdown.CountdownStartInformation> startGame = inform => {
			// Kept so the scene can read RemainingTime when its start countdown ends.
			startInform = inform;

			OnlineCountdownSequeneAction.addAction(() => {
				OnlineCountdownSceneController.instance.scoreView.initContent();
			});
		};
		playerAddScore = inform => {
			
		};
		Action<FOnCountdown.CompetitorScoreInformation> updateCompetitorScore = inform => {
			OnlineCountdownSequeneAction.addAction(() => {
				OnlineCountdownSceneController.instance.scoreView.setCompetitorScore(inform.totalScore);
			});
		};
		countFinishAction = () => {};
		Action<FOnCountdown.CountdownFinishInformation> countdownFinish = inform => {
			OnlineCountdownSequeneAction.addAction(() => {
				// Marks the game as quit, so a later playerExit, such as from the game-over menu,
				// does not fire quitGameAction.
				this.hasQuitGame = true;
				
				// The stake comes from the pairing step; a loss adds nothing here.
				var currency = OnlineLoadingCommunicate.pairedInformation.theirBetcoin;
				var earnCurrency = 0;

				// Equal scores pay back the paired bet, and the menu still shows 0 earned.
				if (inform.playerScore == inform.competitorScore) {
					earnCurrency = 0;
					GamePref.addCoin(currency);
				} else if (inform.playerScore > inform.competitorScore) {
					// Example: a bet of 100, battleTypeFactor 10 gives RoundToInt(0.9 * 100) = 90, so
					// 190 is added.
					var additionCurrency = Mathf.RoundToInt((1f - FOnFindCompetitor.battleTypeFactor / 100f) * currency);
					earnCurrency = currency + additionCurrency;
					GamePref.addCoin(earnCurrency);
				} else {
					earnCurrency = 0;
				}
				
				finishInform = inform;
				
				// The game-over menu reads this static for the coins earned; on a draw it shows 0
				// even though the stake was returned.
				OnlineCountdownGameOverController.totalCoin = earnCurrency;
				OnlineCountdownSceneController.instance.gameOver();
			});
		};
		quitGameAction = () => {};
		Action backAction = () => {
			OnlineCountdownSequeneAction.addAction(() => {
				OnlineCountdownSceneController.instance.backButton();
			});
		};
		FOnCountdown.StartGame(startGame, ref playerAddScore, updateCompetitorScore, ref countFinishAction, countdownFinish, ref quitGameAction, backAction);
	}

	public void countFinish() {
		if (hasCountFinish) return;
		
		hasCountFinish = true;
		countFinishAction();
	}

	public void playerExit() {
		if (hasQuitGame) return;
		
		hasQuitGame = true;
		quitGameAction();
	}
	
	/// <summary>
	/// Headshots count 2 and other hits 1, matching how the scene controller builds realScore.
	/// </summary>
	public void addScore(bool isHeadshot) {
		playerAddScore(new FOnCountdown.PlayerAddScoreInformation {
			addScore = isHeadshot ? 2 : 1,
			isHeadshot = isHeadshot
		});
	}
}
