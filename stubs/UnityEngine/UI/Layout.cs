// Stand-in for the Unity UI package's layout groups (UnityEngine.UI LayoutGroup, GridLayoutGroup):
// they hold their settings; children are not arranged.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        public Vector2 spacing { get; set; } = Vector2.zero;

        public int constraintCount { get; set; } = 2;
    }
}
