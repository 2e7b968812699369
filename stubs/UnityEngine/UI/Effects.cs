// Stand-in for the Unity UI package's Mask, Shadow and Outline (UnityEngine.UI): they hold their
// settings; nothing is masked or drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Mask : UIBehaviour { }

    public class Shadow : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow { }
}
