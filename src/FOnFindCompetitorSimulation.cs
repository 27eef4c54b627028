/*
 * Simulates matchmaking locally. A static entry point spawns a GameObject that persists across
 * scene loads and carries this component. The component logs the request and hands back a cancel
 * handler through a ref parameter. After three seconds it reports a fixed opponent with a computed
 * bet and then destroys itself. Cancelling destroys the object first, so the pairing callback does
 * not fire.
 */
using UnityEngine;
using System.Collections;
using System;

public class FOnFindCompetitorSimulation : MonoBehaviour {
	// Use this for initialization
	void Start () {

	}
		

	#region Public

	public void _findCompetitor(FOnFindCompetitor.FindCompetitorInformation info, 
                                Action<FOnFindCompetitor.PairedInformation> onPaired,
                                Action onNoCompetitor,
                                ref Action startCancelFind) 
	{
        //Bắt đầu tìm đối thủ khớp dựa trên yêu cầu của người chơi
        var myCoin = GamePref.getCoin ();
        Debug.Log("Push to server: Player name:" + FOnUsername.getUsername() + " - Total coin: " + myCoin + " - Gameplay mode: " 
            + info.playMode + " - Bet type: " + info.betType);
        // Destroying the object also stops the pending three-second pairing coroutine.
        startCancelFind = () =>
        {
            Debug.Log("User cancel Find");
            stopAllConnection();
        };

        // A fixed opponent balance, used only in the bet calculation.
        var competitorCoin = 6572;
        this.delay(() =>
        	{
        		onPaired(new FOnFindCompetitor.PairedInformation
					{
						competitorName = "Donaln Trump",
						theirBetcoin = getBetcoin(info.betType, myCoin, competitorCoin)
					});
                // The object is removed once the pairing is reported, so each call pairs at most
                // once.
                stopAllConnection();
            },3
        );
    }

    private void stopAllConnection() {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The bet is the smaller of the two balances, capped at 1000 for Easy. For example, 3000
    /// against 6572 gives 3000, or 1000 on Easy, and 500 against 6572 gives 500 either way.
    /// </summary>
    private int getBetcoin(FOnFindCompetitor.FindCompetitorInformation.BetType betType, int myCoin, int someonesCoin)
    {
        int fakingBetcoin = Mathf.Min(myCoin, someonesCoin);
        if (betType == FOnFindCompetitor.FindCompetitorInformation.BetType.Easy) {
            fakingBetcoin = Mathf.Min(fakingBetcoin, 1000);
        }
        return fakingBetcoin;
    }

    #endregion


    #region Coroutine functions


    private void delay(Action task, float sec) {
        StartCoroutine(delayCoroutine (task, sec));
    }

    private IEnumerator delayCoroutine(Action task, float delay) {
        yield return new WaitForSeconds(delay);
        task();
    }

    #endregion

    public static void findCompetitor(
        FOnFindCompetitor.FindCompetitorInformation info, 
        Action<FOnFindCompetitor.PairedInformation> onPaired,
        Action onNoCompetitor,
        ref Action startCancelFind) 
    {
        var fake = new GameObject ("Tim nguoi choi");
        var f = fake.AddComponent<FOnFindCompetitorSimulation>();
        // Survives scene loads so the three-second pairing still reports after a scene change.
        DontDestroyOnLoad(f.gameObject);
        f._findCompetitor(
            info,
            onPaired,
            onNoCompetitor,
            ref startCancelFind);
    }
}
