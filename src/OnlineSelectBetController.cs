/*
 * Bet buttons for online play: each checks GamePref's coins, stores its bet type in
 * OnlineLoadingCommunicate.betType, then loads the Loading scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineSelectBetController : MonoBehaviour
{
        void Start () {
                
        }

        public void singleButton() {
                // A single bet needs at least 1000 coins, so with 999 it returns and sets nothing.
                if(GamePref.getCoin() < 1000)
                        return;
                OnlineLoadingCommunicate.betType = FOnFindCompetitor.FindCompetitorInformation.BetType.Single;
                goLoading();
        }

        //All In!
        public void allinButton() {
                // All-in accepts any positive balance, even 1 coin.
                if(GamePref.getCoin() <= 0) 
                        return;
                OnlineLoadingCommunicate.betType = FOnFindCompetitor.FindCompetitorInformation.BetType.All_in;
                goLoading();
        }

        private void goLoading() {
                OnlineSceneManager.loadLoading();
        }


        public void show() {
                 this.gameObject.SetActive(true);
        }
}
