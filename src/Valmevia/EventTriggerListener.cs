/*
 * Turns Unity EventSystem callbacks on a GameObject into plain delegate fields that callers assign
 * directly. Get reuses a listener already on the object before adding a new one, and each
 * overridden handler forwards to its delegate only when one is set. Most delegates receive just
 * the source object; the three drag delegates also receive the PointerEventData. Because the
 * overrides do not call the base methods, entries configured in the inherited triggers list do not
 * run for these events.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace Valmevia
{
    internal class EventTriggerListener : EventTrigger
    {
        /// <summary>
        /// Each field holds one delegate: assigning with = replaces any handler set earlier by
        /// another caller of Get on the same object, while += chains them.
        /// </summary>
        public EventTriggerListener.VoidDelegate onClick;
        public EventTriggerListener.VoidDelegate onDoubleClick;
        public EventTriggerListener.VoidDelegate onDown;
        public EventTriggerListener.VoidDelegate onEnter;
        public EventTriggerListener.VoidDelegate onExit;
        public EventTriggerListener.VoidDelegate onUp;
        public EventTriggerListener.VoidDelegate onSelect;
        public EventTriggerListener.VoidDelegate onUpdateSelect;
        public EventTriggerListener.VoidEventDataDelegate onBeginDrag;
        public EventTriggerListener.VoidEventDataDelegate onDrag;
        public EventTriggerListener.VoidEventDataDelegate onDragEnd;
        public EventTriggerListener.VoidDelegate onDrop;
        /// <summary>
        /// Repeated calls on the same object return the same component, so all callers share its
        /// delegate fields.
        /// </summary>
        public static EventTriggerListener Get(GameObject go)
        {
            EventTriggerListener eventTriggerListener = go.GetComponent<EventTriggerListener>();
            if (eventTriggerListener == null)
            {
                eventTriggerListener = go.AddComponent<EventTriggerListener>();
            }
            return eventTriggerListener;
        }
        public override void OnPointerClick(PointerEventData eventData)
        {
            int clickCount = eventData.clickCount;
            // Only a click count of exactly 2 goes to onDoubleClick. The first click of a double
            // click has count 1 and has already reached onClick, and a third rapid click (count 3)
            // goes to onClick again.
            if (clickCount == 2)
            {
                if (this.onDoubleClick != null)
                {
                    this.onDoubleClick(base.gameObject);
                }
            }
            else
            {
                if (this.onClick != null)
                {
                    this.onClick(base.gameObject);
                }
            }
        }
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (this.onDown != null)
            {
                this.onDown(base.gameObject);
            }
        }
        public override void OnPointerEnter(PointerEventData eventData)
        {
            if (this.onEnter != null)
            {
                this.onEnter(base.gameObject);
            }
        }
        public override void OnPointerExit(PointerEventData eventData)
        {
            if (this.onExit != null)
            {
                this.onExit(base.gameObject);
            }
        }
        public override void OnPointerUp(PointerEventData eventData)
        {
            if (this.onUp != null)
            {
                this.onUp(base.gameObject);
            }
        }
        public override void OnSelect(BaseEventData eventData)
        {
            if (this.onSelect != null)
            {
                this.onSelect(base.gameObject);
            }
        }
        public override void OnUpdateSelected(BaseEventData eventData)
        {
            if (this.onUpdateSelect != null)
            {
                this.onUpdateSelect(base.gameObject);
            }
        }
        /// <summary>
        /// The drag callbacks pass eventData on so handlers can read pointer position and movement.
        /// </summary>
        public override void OnBeginDrag(PointerEventData eventData)
        {
            if (this.onBeginDrag != null)
            {
                this.onBeginDrag(base.gameObject, eventData);
            }
        }
        public override void OnDrag(PointerEventData eventData)
        {
            if (this.onDrag != null)
            {
                this.onDrag(base.gameObject, eventData);
            }
        }
        public override void OnEndDrag(PointerEventData eventData)
        {
            if (this.onDragEnd != null)
            {
                this.onDragEnd(base.gameObject, eventData);
            }
        }
        /// <summary>
        /// onDrop uses the plain delegate, so the handler gets only this object, the drop target,
        /// without the event data.
        /// </summary>
        public override void OnDrop(PointerEventData eventData)
        {
            if (this.onDrop != null)
            {
                this.onDrop(base.gameObject);
            }
        }
        public delegate void VoidDelegate(GameObject go);
        public delegate void VoidEventDataDelegate(GameObject go, PointerEventData data);
    }
}
