using System;

/// <summary>
/// Countdown match with the server, simulated by FOnCountdownSimulation.
/// </summary>
public static class FOnCountdown
{
    public class CountdownStartInformation
    {
        public float RemainingTime;
    }

    public class PlayerAddScoreInformation
    {
        public int addScore;
        public bool isHeadshot;
    }

    public class CompetitorScoreInformation
    {
        public int totalScore;
    }

    public class CountdownFinishInformation
    {
        public int playerScore, playerHeadshotCount, competitorScore, competitorHeadshotCount;
        public Result result;

        public enum Result { Win, Lose, Draw }
    }

    /// <summary>
    /// The simulation takes the player-exit handler 4th and the count-finish handler 6th.
    /// </summary>
    public static void StartGame(Action<CountdownStartInformation> start, ref Action<PlayerAddScoreInformation> addScore,
        Action<CompetitorScoreInformation> competitorScore, ref Action countFinish,
        Action<CountdownFinishInformation> finish, ref Action playerExit, Action networkFailure)
    {
        FOnCountdownSimulation.StartGame(start, ref addScore, competitorScore, ref playerExit, finish, ref countFinish, networkFailure);
    }
}
