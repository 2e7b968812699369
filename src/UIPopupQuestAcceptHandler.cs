/*
 * A quest-accepted popup that titles itself with the quest's localized name framed by dashes, and
 * keeps the base popup's timing and audio.
 */
using UnityEngine;
using TMPro;
using SmartLocalization;

public class UIPopupQuestAcceptHandler : UIPopupMenuHandler {
    public GameObject questAcceptedGameObject;
    public GameObject titleGameObject;

    public void SetQuest(SOQuest quest) {
        titleGameObject.GetComponent<TextMeshProUGUI>().text = "-"+LanguageManager.Instance.GetTextValue(quest.objectID)+"-";
    }
}
