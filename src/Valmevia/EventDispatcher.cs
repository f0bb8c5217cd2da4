/*
 * A static registry that maps any event key to callbacks, each stored under an (observer, extra)
 * pair. Keys and pairs compare with Equals, so a boxed enum value finds its entry, but the same
 * number in another enum type does not. RemoveObserver keeps a key's table even after it empties,
 * and PostEvent on a key nobody registered does nothing.
 */
using System.Collections.Generic;
using Core.Event;

namespace Valmevia
{
    /// <summary>
    /// 事件分发：每个事件键下按 (observer, extra) 登记一个回调；PostEvent 只把 args 交给回调，
    /// sender 不传过去。
    /// </summary>
    public static class EventDispatcher
    {
        private static readonly Dictionary<object, Dictionary<(object, object), EventCallback>> observers =
            new Dictionary<object, Dictionary<(object, object), EventCallback>>();

        public static void AddObserver<T>(object observer, T evt, EventCallback callback, object extra = null)
        {
            Dictionary<(object, object), EventCallback> list;
            if (!observers.TryGetValue(evt, out list))
            {
                list = new Dictionary<(object, object), EventCallback>();
                observers.Add(evt, list);
            }
            // Uses the indexer, not Add, so registering the same observer and extra twice keeps
            // only the newest callback instead of throwing.
            list[(observer, extra)] = callback;
        }

        public static void RemoveObserver<T>(object observer, T evt, object extra = null)
        {
            Dictionary<(object, object), EventCallback> list;
            if (observers.TryGetValue(evt, out list))
                list.Remove((observer, extra));
        }

        public static void PostEvent<T>(T evt, object sender = null, params object[] args)
        {
            Dictionary<(object, object), EventCallback> list;
            if (observers.TryGetValue(evt, out list))
            {
                // 回调里可能增删观察者，先复制一份
                foreach (EventCallback callback in new List<EventCallback>(list.Values))
                    callback(args);
            }
        }
    }
}
