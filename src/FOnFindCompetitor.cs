using System;

/// <summary>
/// Matchmaking. The server is simulated by FOnFindCompetitorSimulation.
/// </summary>
public static class FOnFindCompetitor
{
    public class FindCompetitorInformation
    {
        public BetType betType;
        public Type playMode;

        public enum BetType { Easy, Single, All_in }
        public enum Type { Countdown, Survival }
    }

    public class PairedInformation
    {
        public string competitorName;
        public int theirBetcoin;
    }

    /// <summary>
    /// Percent of the bet kept by the house when a countdown match is won.
    /// </summary>
    public static int battleTypeFactor = 10;
    /// <summary>
    /// Percent of the bet kept by the house when a survival match is won.
    /// </summary>
    public static int botWinRatio = 30;

    public static void findCompetitor(FindCompetitorInformation info, Action<PairedInformation> onPaired,
        Action onNoCompetitor, ref Action startCancelFind)
    {
        FOnFindCompetitorSimulation.findCompetitor(info, onPaired, onNoCompetitor, ref startCancelFind);
    }
}
