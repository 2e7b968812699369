/*
 * Base panel with icon, title and detail parts. Title and detail arguments are localization keys
 * looked up through LanguageManager before display, and the icon sprite is assigned as given.
 */
using UnityEngine;

public class ContentPanelViewer : MonoBehaviour {
	// UI Component.
	public GameObject Icon;
	public GameObject TitleText;
	public GameObject DetailText;

	public virtual void SetTitle(string txt){
		TitleText.GetComponent<UnityEngine.UI.Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue(txt);
	}

	public virtual void SetDetail(string txt){
		DetailText.GetComponent<UnityEngine.UI.Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue(txt);
	}

	public virtual void SetIcon(Sprite image){
		Icon.GetComponent<UnityEngine.UI.Image>().sprite = image;
	}
}
