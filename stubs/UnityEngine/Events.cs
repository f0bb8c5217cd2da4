// Stand-in for UnityEngine.Events (UnityAction, UnityEvent) (Unity engine, not available here).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        protected readonly List<UnityAction> calls = new List<UnityAction>();
        public void RemoveAllListeners() => calls.Clear();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        // Listeners added or removed while invoking take effect on the next Invoke.
        public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
    }
}
