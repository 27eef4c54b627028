/*
 * A MonoBehaviour with no behaviour, since its Start method does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Target.MiniGame.OnlineMatch
{
    public class OnlineCountdownScoreViewController : MonoBehaviour
    {
        

        void Start()
        {
            
        }
    }
}
