/*
 * Central hub of eight parameterless passive-skill events, one per trigger condition. Equipment
 * subscribes handlers by condition code. Game code fires a condition through the matching Invoke
 * method, which logs a message and raises the event.
 */
using UnityEngine;
using Valmevia;


namespace Cloud
{
    public class PassiveSkill : MonoSingleton<PassiveSkill>
    {

        /// <summary>
        /// Subscribing the empty RegisterEvent to every event keeps each one non-null. The Invoke
        /// methods can then raise events directly, even before any equipment subscribes or after
        /// all equipment unsubscribes.
        /// </summary>
        private PassiveSkill()
        {
            SixDiceEvent += RegisterEvent;
            TenDiceEvent += RegisterEvent;
            TwentyDiceEvent += RegisterEvent;
            HalfHPEvent += RegisterEvent;
            SameDiceEvent += RegisterEvent;
            TieEvent += RegisterEvent;
            LastLoseEvent += RegisterEvent;
            LastWinEvent += RegisterEvent;

        }
        public delegate void SixDiceDelegate();        //6面
        public delegate void TenDiceDelegate();        //10面
        public delegate void TwentyDiceDelegate();     //20面
        public delegate void HalfHPDelegate();         //HP一半以下
        public delegate void SameDiceDelegate();       //相同面
        public delegate void TieDelegate();            //骰子和同点
        public delegate void LastLoseDelegate();       //上回合被攻击后
        public delegate void LastWinDelegate();        //上回合发动攻击后

        public event SixDiceDelegate SixDiceEvent;
        public event TenDiceDelegate TenDiceEvent;
        public event TwentyDiceDelegate TwentyDiceEvent;
        public event HalfHPDelegate HalfHPEvent;
        public event SameDiceDelegate SameDiceEvent;
        public event TieDelegate TieEvent;
        public event LastLoseDelegate LastLoseEvent;
        public event LastWinDelegate LastWinEvent;

        /// <summary>
        /// Has no body; its subscription is what keeps the events non-null.
        /// </summary>
        private void RegisterEvent()
        { 
        
        }

        /// <summary>
        /// Each Invoke method logs and then raises its event. Handlers run synchronously in
        /// subscription order, with RegisterEvent first.
        /// </summary>
        public void InvokeSixDiceEvent()
        {
            Debug.Log("InvokeDelegate----------------InvokeSixDiceEvent");
            SixDiceEvent();

        }

        public void InvokeTenDiceEvent()
        {
            Debug.Log("InvokeDelegate----------------InvokeTenDiceEvent");
            TenDiceEvent();

        }
        public void InvokeTwentyDiceEvent()
        {
            Debug.Log("InvokeDelegate----------------InvokeTwentyDiceEvent");
            TwentyDiceEvent();
        }
        public void InvokeHalfHPEvent()
        {
            Debug.Log("InvokeDelegate----------------InvokeHalfHPEvent");
            HalfHPEvent();
        }
        public void InvokeSameDiceEvent()
        {
            Debug.Log("InvokeDelegate----------------InvokeSameDiceEvent");
            SameDiceEvent();
        }
        public void InvokeTieEvent()
        {
            Debug.Log("InvokeDelegate----------------InvokeTieEvent");
            TieEvent();
        }
        public void InvokeLastLoseEvent()
        {
            Debug.Log("InvokeDelegate----------------InvokeLastLoseEvent");
            LastLoseEvent();
        }
        public void InvokeLastWinEvent()
        {
            Debug.Log("InvokeDelegate----------------InvokeLastWinEvent");
            LastWinEvent();
        }


        /// <summary>
        /// Text prefixes for the eight trigger conditions, in the same order as the events and as
        /// condition codes "1" to "8", so code k lines up with entry k - 1.
        /// </summary>
        public static string[] passiveSkillConditionDescription =
        { 
            "使用6面骰子时,",
            "使用10面骰子时,",
            "使用20面骰子时,",
            "当血量一半以下时,",
            "使用同样面数的骰子,",
            "双方骰子总和相同,",
            "上一回合被攻击后,",
            "上一回合发动攻击后,"
        };
    }
}
