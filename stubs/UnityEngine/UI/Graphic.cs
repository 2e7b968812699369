// Stand-in for the Unity UI package's graphics (UnityEngine.UI Graphic, Image, Text): components that
// hold their colour, sprite and text; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        public override void SetNativeSize()
        {
            if (sprite == null) return;
            // Uses the sprite's rect in pixels as the size. Unity's Image also divides by
            // pixelsPerUnit and sets anchorMax to anchorMin.
            rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : Graphic
    {
        private string value = "";

        public string text
        {
            get { return value; }
            set { this.value = value ?? ""; }
        }

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public TextAnchor alignment { get; set; }
    }
}
