/// <summary>
/// Counts the rounds that beat the best score.
/// </summary>
public class HighScoreArchievement : ArchievementInterface
{
    public override string description()
    {
        return "Beat your best score " + NumberKill + " times";
    }

    /// <summary>
    /// Nothing to pick for the next round: setPicked has already set the progress back to 0.
    /// </summary>
    public override void resetArchievement() { }

    public void addHighScoreArchievement(int value)
    {
        CurrentKill.setValue(CurrentKill.getValue() + value);
    }
}
