/*
 * Open and Close only activate and deactivate this GameObject; Open ignores args.
 */
using UnityEngine;
namespace Valmevia
{
    public class UIPanel : MonoBehaviour
	{
		public virtual void Open(params object[] args)
		{
			gameObject.SetActive(true);
		}

		public virtual void Close()
		{
			gameObject.SetActive(false);
		}
	}
}
