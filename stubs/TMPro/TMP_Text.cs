// Stand-in for TextMesh Pro's text components (TMPro TMP_Text, TextMeshProUGUI, FontStyles,
// TextAlignmentOptions): they hold their text and settings and measure the text plainly, each
// character a fixed width and each line a fixed height, wrapped at the width of the rect; nothing is
// drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Bold = 1
    }

    public enum TextAlignmentOptions
    {
        TopLeft = 257
    }

    public abstract class TMP_Text : Graphic
    {
        internal const float CharacterWidth = 10f;
        internal const float LineHeight = 20f;

        private string value = "";

        public string text
        {
            get { return value; }
            set { this.value = value ?? ""; }
        }

        public FontStyles fontStyle { get; set; }

        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;

        public Material fontMaterial { get; set; }

        public void ForceMeshUpdate() { }

        public Vector2 GetPreferredValues()
        {
            if (value.Length == 0) return Vector2.zero;
            float wrapWidth = rectTransform != null ? rectTransform.rect.width : 0f;
            float width = 0f;
            int lines = 0;
            foreach (var line in value.Split('\n'))
            {
                float lineWidth = line.Length * CharacterWidth;
                if (wrapWidth > 0f && lineWidth > wrapWidth)
                {
                    lines += Mathf.CeilToInt(lineWidth / wrapWidth);
                    width = Mathf.Max(width, wrapWidth);
                }
                else
                {
                    lines += 1;
                    width = Mathf.Max(width, lineWidth);
                }
            }
            return new Vector2(width, lines * LineHeight);
        }

        public float preferredHeight
        {
            get { return GetPreferredValues().y; }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
