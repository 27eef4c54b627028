using System;
using System.Collections.Generic;
using UnityEngine;

namespace Target.Custom
{
    /// <summary>
    /// 일정 시간 버퍼 시간 후에 일정 액션을 실행하는 과정을 총괄하는 클래스.
    /// startGame, showAd 같은거 실행하게해줌
    /// public으로 선언된 메서드는 클래스 인스턴스 상관없이 사용 가능.
    /// </summary>
    public class OnlineCountdownSequeneAction : MonoBehaviour
    {
        public bool UpdateOnAwake = true;
        public bool UpdateOnStart = true;
        /// <summary>
        /// Static, so every instance shares one queue and whichever instance ticks first runs the
        /// queued actions.
        /// </summary>
        private static List<Action> comingActions = new List<Action>();
        private static bool needUpdating = false;

        //Update
        private void Awake()
        {
            if (UpdateOnAwake) UpdateAction();
        }
        private void Start()
        {
            if (UpdateOnStart) UpdateAction();
        }
        /// <summary>
        /// Polled from FixedUpdate, Update and LateUpdate, so an action can run in the same frame
        /// it was queued.
        /// </summary>
        private void FixedUpdate()
        {
            UpdateAction();
        }
        private void Update()
        {
            UpdateAction();
        }
        private void LateUpdate()
        {
            UpdateAction();
        }

        //Methods
        //Mono Based Method
        private void UpdateAction()
        {
            if (!needUpdating) return;

            // Reset the flag and copy and clear the list before running, so an action that queues
            // another leaves it for a later callback.
            needUpdating = false;     //초기화를 먼저 해준다.

            //Method Execute
            Action[] newActions = comingActions.ToArray();
            comingActions.Clear();

            for(int i = 0; i < newActions.Length; i++)
            {
                newActions[i]();
            }
        }

        /// <summary>
        /// 매개변수를 리스트에 더하는 메서드
        /// </summary>
        public static void addAction(Action op1)
        {
            comingActions.Add(op1);
            needUpdating = true;
        }

        public static void clearAll()
        {
            comingActions.Clear();
            needUpdating = false;
        }
    }
}
