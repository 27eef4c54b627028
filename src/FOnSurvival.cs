/*
 * Defines the messages of a survival match and passes StartGame on to FOnSurvivalSimulation with
 * the arguments in the same order. The ref handlers are filled in during the call, so the caller
 * reads its own variables afterwards to push scores, a death or an exit.
 */
using System;

/// <summary>
/// Survival match with the server, simulated by FOnSurvivalSimulation.
/// </summary>
public static class FOnSurvival
{
    public class SurvivalStartInformation
    {
        public float finishTime;
    }

    public class PlayerAddScoreInformation
    {
        public int playerScore;
        public bool isHeadshot;
    }

    public class CompetitorScoreInformation
    {
        public int competitorScore;
    }

    public class SurvivalFinishInformation
    {
        public bool win;
        public int playerScore, playerHeadshotCount, competitorScore, competitorHeadshotCount;
    }

    public static void StartGame(Action<SurvivalStartInformation> start, ref Action<PlayerAddScoreInformation> addScore,
        Action<CompetitorScoreInformation> competitorScore, ref Action playerDead,
        Action<SurvivalFinishInformation> finish, ref Action playerExit, Action networkFailure)
    {
        FOnSurvivalSimulation.StartGame(start, ref addScore, competitorScore, ref playerDead, finish, ref playerExit, networkFailure);
    }
}
