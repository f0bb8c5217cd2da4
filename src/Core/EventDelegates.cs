namespace Core.Event
{
    /// <summary>
    /// 事件回调：只收到 PostEvent 的参数，返回值不被使用。
    /// </summary>
    public delegate bool EventCallback(params object[] args);

    /// <summary>
    /// 增加怒气。
    /// </summary>
    public delegate void AddAngerEventDelegate(int anger);
}
