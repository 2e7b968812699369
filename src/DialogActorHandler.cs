/*
 * Presents the speaking actor of a dialog line: it sets the localized name and the avatar, and
 * drives the Animator's "onTalk" flag, which SetActor and OnFocus raise and LostFocus and
 * HideActor clear.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SmartLocalization;
using Alriria.Core.Controller;

public class DialogActorHandler : MonoBehaviour {
    public GameObject ActorName;
    public GameObject ActorImage;

    private string _actorName;

    public string ActorNameText {
        get { return _actorName; }
        set { _actorName = value; }
    }

    public void SetActor(DialogActor actor) {
        // A null actor leaves the name, the avatar and the animator state as they were.
        if (actor == null)
        {
            return;
        }
        OnFocus();
        ActorNameText = LanguageManager.Instance.GetTextValue(actor.actorName);
        ActorName.SetActive(true);
        ActorName.GetComponentInChildren<TextMeshProUGUI>().text = ActorNameText;
        ActorImage.GetComponent<Image>().sprite = actor.actorAvatar;
    }

    public void OnFocus() {
        GetComponent<Animator>().SetBool("onTalk", true);
    }

    public void LostFocus() {
        HideActor();
    }

    public void HideActor() {
        GetComponent<Animator>().SetBool("onTalk", false);
    }
}
