/*
 * Lays out the chat box for the side the speaker is on by changing the text's horizontal insets
 * and showing one of the two next indicators.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DialogChatHandler : MonoBehaviour {
    public TextMeshProUGUI chatText;
    public Image chatNextLeft, chatNextRight;
	
	/// <summary>
	/// With true, the text gets a left inset of 300 and a right inset of 100, and the right
	/// indicator shows; with false, the insets swap and the left indicator shows. Alignment is
	/// top-left in both cases.
	/// </summary>
	public void IsActorOnLeft(bool isRoub) {
        if (isRoub) {
            chatText.alignment = TextAlignmentOptions.TopLeft;

            chatText.rectTransform.offsetMax = new UnityEngine.Vector2(-100, chatText.rectTransform.offsetMax.y);
            chatText.rectTransform.offsetMin = new UnityEngine.Vector2(300, chatText.rectTransform.offsetMin.y);

            chatNextRight.gameObject.SetActive(true);
            chatNextLeft.gameObject.SetActive(false);
        } else {
            chatText.alignment = TextAlignmentOptions.TopLeft;

            chatText.rectTransform.offsetMax = new UnityEngine.Vector2(-300, chatText.rectTransform.offsetMax.y);
            chatText.rectTransform.offsetMin = new UnityEngine.Vector2(100, chatText.rectTransform.offsetMin.y);

            chatNextLeft.gameObject.SetActive(true);
            chatNextRight.gameObject.SetActive(false);
        }
    }
}
