/*
 * Logs the name of each collider that enters this trigger, then passes this component and that
 * collider to onTrigger if a handler is set.
 */
using UnityEngine;

namespace Valmevia
{
    /// <summary>
    /// 碰撞器触发
    /// </summary>
    public class ATrigger : MonoBehaviour
    {
        //这个事件对应的是当某物体近入collider这个trigger施发
        public System.Action<ATrigger, Collider> onTrigger;

        public void OnTriggerEnter(Collider other)
        {
            Debuger.Log(other.gameObject.name);

            if (onTrigger != null) onTrigger.Invoke(this, other);
        }

    }
}
