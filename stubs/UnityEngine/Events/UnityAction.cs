// Stand-in for UnityEngine.Events.UnityAction: the delegates a UnityEvent calls.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
