// Stand-in for UnityEngine.Purchasing.IAPButton (the app store's purchase button; not available here).
// It never completes a purchase (unpaid).
namespace UnityEngine.Purchasing
{
    public class IAPButton : MonoBehaviour { }
}
