// Stand-in for TextMesh Pro's input field (TMPro TMP_InputField): a control that holds the text typed
// into it; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        private string value = "";

        public string text
        {
            get { return value; }
            set { this.value = value ?? ""; }
        }
    }
}
