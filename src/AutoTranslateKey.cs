/*
 * Replaces this object's TextMeshPro text at Start with the localized value looked up for key.
 */
using UnityEngine;
using TMPro;
using SmartLocalization;

public class AutoTranslateKey : MonoBehaviour {

	public string key = string.Empty;

	// Use this for initialization
	void Start () {
		GetComponent<TextMeshProUGUI>().text = LanguageManager.Instance.GetTextValue(key);
	}
}
