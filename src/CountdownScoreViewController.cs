/*
 * Shows the local and paired player's names and scores for a countdown match. Start fills both
 * names from the stored username and the pairing result, and the two setters write whole-number
 * scores as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountdownScoreViewController : MonoBehaviour
{
    public Text playerName;
    public Text playerScore;
    public Image playerAvatar;
    public Text competitorName;
    public Text competitorScore;
    public Image competitorAvatar;

    // Use this for initialization
    void Start ()
    {
        playerName.text = FOnUsername.getUsername ();
		competitorName.text = OnlineLoadingCommunicate.pairedInformation.competitorName;
    }

    /// <summary>
    /// init starting content
    /// </summary>
    public void initContent()
    {
        
    }

	public void setPlayerScore(int value)
    {
		playerScore.text = value.ToString();
    }

	public void setCompetitorScore(int value)
    {
		competitorScore.text = value.ToString();
    }
}
