/*
 * Grid moves go through a chain of calls: Move(x, y) passes a zero duration to Move(x, y,
 * duration), which hands off to the virtual LocalMove. The base LocalMove calls SimpleLocalMove,
 * whose body is empty here, and then returns true.
 */
using UnityEngine;

namespace Valmevia
{
    public class Actor : MonoBehaviour
    {
        private Animation anim;

        /// <summary>
        /// 移动，直接会到达指定的格子位置
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="duration"></param>
        /// <returns></returns>
        public bool Move(int x,int y,float duration)
        {
            return LocalMove(x, y, duration);
        }

        public virtual bool Move(int x,int y)
        {
            return Move(x,y,0f);
        }

        /// <summary>
        /// Both Move overloads reach this method, so an override here changes what every Move call
        /// does.
        /// </summary>
        public virtual bool LocalMove(int x, int y, float duration)
        {
            SimpleLocalMove(x, y, duration);
            return true;
        }

        public void SimpleLocalMove(int x, int y, float duration)
        {
        }
    }
}
