// Stand-in of the Unity engine's UI and events: only the members that the game's scripts call.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;

        /// <summary>No renderer here: a placeholder sprite has no pixel size to take.</summary>
        public void SetNativeSize() { }
    }
}
