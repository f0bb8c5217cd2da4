using UnityEngine;

namespace CaltaLia
{
    /// <summary>
    /// UI的动画库
    /// </summary>
    public abstract class UIAnimat : MonoBehaviour
    {
        /// <summary>
        /// 动画 时间
        /// </summary>
        public float animatTime;



		/// <summary>
		/// Derived classes do their setup in OnAwake, since Awake is private to this class.
		/// </summary>
		void Awake(){
			OnAwake ();
		}

		protected virtual void OnAwake(){
			
		}
    }

}
