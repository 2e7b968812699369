// Stand-in for the Unity UI package's PointerEventData (UnityEngine.EventSystems): the data of one
// pointer event, as the handler interfaces receive it.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }
    }
}
