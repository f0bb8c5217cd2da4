/*
 * Slides a RectTransform with DOTween between two anchored positions over animatTime: Play moves
 * it to endVector3 and Close moves it back to startVector3. Played is set as each call starts, so
 * it tells the target, not whether the tween has finished. A non-null callback runs when the tween
 * completes.
 */
using DG.Tweening;
using UnityEngine;

namespace CaltaLia
{

	public class UIPanelAnimat : UIAnimat,UIAnimatInterface
	{


		bool played;
		public bool Played{
			get{
				return played; 	
			}
				set{ played = value;}
		}
		RectTransform rectTransform;
		/// <summary>
		/// Called from the base class Awake; Play or Close before that finds no RectTransform.
		/// </summary>
		protected override void OnAwake(){
			rectTransform = GetComponent<RectTransform>();
		}
		[SerializeField] Vector2 endVector3;
		[SerializeField] Vector2 startVector3;

		public void Play(TweenCallback endCallback)
		{
			played = true;
			if(endCallback!=null)
			rectTransform.DOAnchorPos(endVector3, animatTime).OnComplete(endCallback);
			else
				rectTransform.DOAnchorPos(endVector3, animatTime);

		}

		public void Close(TweenCallback endCallback)
		{
			played = false;
			if(endCallback!=null)
			rectTransform.DOAnchorPos(startVector3, animatTime).OnComplete(endCallback);
			else
				rectTransform.DOAnchorPos(startVector3, animatTime);
		}
	}
}
