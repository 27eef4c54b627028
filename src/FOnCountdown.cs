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
    /// countFinish (the count ended) and playerExit (the player quit) are handed over by meaning:
    /// the simulation's 4th ref is its sudden-exit handler and its 6th its check-paid handler.
    /// </summary>
    public static void StartGame(Action<CountdownStartInformation> start, ref Action<PlayerAddScoreInformation> addScore,
        Action<CompetitorScoreInformation> competitorScore, ref Action countFinish,
        Action<CountdownFinishInformation> finish, ref Action playerExit, Action networkFailure)
    {
        FOnCountdownSimulation.StartGame(start, ref addScore, competitorScore, ref playerExit, finish, ref countFinish, networkFailure);
    }
}
