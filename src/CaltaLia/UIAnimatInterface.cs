namespace CaltaLia
{
    /// <summary>
    /// UI 动画接口；没有通过它调用的成员。
    /// </summary>
    public interface UIAnimatInterface
    {
    }
}
