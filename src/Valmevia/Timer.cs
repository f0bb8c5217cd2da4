using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Valmevia
{
    /// <summary>
    /// 计时器
    /// </summary>
    public class Timer : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// 战斗结束检测
        /// </summary>
        public void WhoWinTimer()
        {
            // The coroutine is started by name, so renaming IWhoWinTimer quietly stops the check.
            StartCoroutine("IWhoWinTimer");
        }

        IEnumerator IWhoWinTimer()
        {
            // WhoWin runs once, one second after this is called, and calling again queues another
            // check.
            yield return new WaitForSeconds(1f);        //  延迟几秒 开始检测胜利结果
            MonoSingleton<FightManager>.Instance.WhoWin();
        }
    }
}
