using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


using Target.Custom;

namespace Target.MiniGame.OnlineMatch
{
    /// <summary>
    /// 대전을 시작할 때의 매치업을 감독하고, 3 2 1 START 등을 관리합니다.
    /// </summary>
    public class StartMatchController : MonoBehaviour
    {
        public static float sceneInitializeStandardTime = 1f;
        public static float startMatchCountStandardTime = 3f;

        public Text text;
        /// <summary>
        /// Created here so startCount can add listeners before startGame runs.
        /// </summary>
        public UnityEvent onStartCompleted = new UnityEvent();

        private Animator animator;
        private Animator Animator
        {
            get
            {
                if(animator == null)
                {
                    animator = GetComponent<Animator>();
                }
                return animator;
            }
        }

        /// <summary>
        /// Awake, OnEnable 등의 메서드에서 플레이어 정보의 전달이 완료되지 않았으면 정신나간 오류가 납니다.
        /// 로그아웃해서 다시 켜는 등의 일을 하지 않는 이상 오류를 예방할 수 없어서 Start 메서드로 대신했습니다.
        /// </summary>
        void Start()
        {
            //친선 대전이라 이렇게 짰음..
            text.text = FOnUsername.getUsername() + " <size=42>vs</size> " + OnlineLoadingCommunicate.pairedInformation.competitorName;
        }

        /// <summary>
        /// 참가 시작. 3 2 1 START 후 완료 이벤트를 추가합니다.
        /// </summary>
        public void startCount(Action start)
        {
            // Each call adds another listener, and startGame runs them all together. A count after
            // startGame has run starts a new event.
            if (onStartCompleted == null) onStartCompleted = new UnityEvent();
            onStartCompleted.AddListener(() => start());
            gameObject.SetActive(true);
        }

        public void startGame()
        {
            if (onStartCompleted == null) return;

            onStartCompleted.Invoke();
            // Set to null after invoking, so later startGame calls return early and the listeners
            // run at most once; the next startCount creates it again.
            onStartCompleted = null;
        }

        //UnityEvent
        /// <summary>
        /// Hide animation completed!
        /// </summary>
        public void fullyHide()
        {
            // Hides the whole object; startCount activates it again.
            gameObject.SetActive(false);
        }
    }
}
