using UnityEngine;
using UnityEngine.UI;

public class GameOverMenuController : MonoBehaviour
{
    AudioSource player;
    AudioClip winClip;
    AudioClip loseClip;
    
    void Awake()
    {
       
        player=gameObject.AddComponent<AudioSource>();
        player.volume=1;
        winClip=Resources.Load<AudioClip>("win");
        loseClip=Resources.Load<AudioClip>("thua");
    }
    void Start()
    {
        // A sale popup component is added with zero delay, and the rate-me prompt is requested,
        // once when this component starts.
        SalePopupShowDelay salePopup=gameObject.AddComponent<SalePopupShowDelay>();
        salePopup.delay=0;
        RateMeController.showRateMe();
        
    }
    
    public static Vector2 hehe=Vector2.zero;
    public void setValue(int score, int best, int coins)
    {
        // Activating first lets Awake run if it hasn't yet, so player and the clips exist before
        // PlayOneShot below.
        gameObject.SetActive(true);
            var scoreTxt = transform.Find("Param/Score/Value").GetComponent<Text>();
            var bestTxt = transform.Find("Param/Best/Value").GetComponent<Text>();
            var coinTxt = transform.Find("Param/Coin").GetComponentInChildren<Text>();

            scoreTxt.text = score.ToString();
            // Shows the higher of the two, e.g. score 12 with best 9 shows 12.
            bestTxt.text = Mathf.Max(score, best).ToString();
            coinTxt.text = coins.ToString();

            var firework = transform.Find("Firework");
            // The win clip and firework need a strictly higher score, so a tie plays the lose
            // clip.
            player.PlayOneShot(score>best?winClip:loseClip);
            if (score > best)
            {
                firework.gameObject.SetActive(true);
            }
        
    }
}
