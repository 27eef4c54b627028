/// <summary>
/// Coins, best score and the hand setting, kept in PlayerPrefs.
/// </summary>
public static class GamePref
{
    static GameIntegerPreference coin = new GameIntegerPreference("GP.coin", 0);
    static GameIntegerPreference score = new GameIntegerPreference("GP.score", 0);
    static GameBooleanPreference leftHand = new GameBooleanPreference("GP.leftHand", false);

    public static int getCoin()
    {
        return coin.getValue();
    }

    /// <summary>
    /// A negative value takes coins away.
    /// </summary>
    public static void addCoin(int value)
    {
        coin.setValue(coin.getValue() + value);
    }

    public static int getScore()
    {
        return score.getValue();
    }

    /// <summary>
    /// Keeps the higher of the saved best score and this one.
    /// </summary>
    public static void updateScore(int value)
    {
        if (value > score.getValue())
        {
            score.setValue(value);
        }
    }

    public static bool isLeftHand()
    {
        return leftHand.getValue();
    }
}
