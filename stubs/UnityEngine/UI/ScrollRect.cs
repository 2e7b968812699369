// Stand-in for the Unity UI package's ScrollRect (UnityEngine.UI): dragging it moves its content by
// the pointer's movement; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [System.NonSerialized]
        private bool dragging;

        public RectTransform content { get; set; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            dragging = isActiveAndEnabled;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || content == null) return;
            content.anchoredPosition += eventData.delta;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
        }
    }
}
