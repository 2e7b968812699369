/*
 * Renders one dialog phase: localized text in a chat box, the speaking actor, and optional choice
 * buttons. SetDialogData is the entry point. It clears old choices, localizes the text, and then
 * either shows the text (no choices) or builds a dimming layer with one button per choice under
 * choicesPanel. The actor named "Actor.MB.Roub" goes to the fixed left slot; every other actor
 * gets a right-side object, reused by matching its localized name or newly instantiated. Clicks on
 * the whole view or on a choice are reported through the two events.
 */
using System.Collections.Generic;
using Alriria.Core.Controller;
using Alriria.Core.Util;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class DialogViewHandler : MonoBehaviour
{

    //-------------------------
    //  Editor Elements
    //-------------------------
    public GameObject chatBox;
    /// <summary>
    /// A fixed slot that is reused only for the actor named "Actor.MB.Roub".
    /// </summary>
    public GameObject leftActor;
    /// <summary>
    /// Instantiated once per distinct right-side actor; the copies are kept in rightActors.
    /// </summary>
    public GameObject rightActorPrefab;
    public GameObject choicesPrefab;
    public GameObject choicesPanel;

    //-------------------------
    //  Private Element
    //-------------------------
    bool isChatOn;
    string currentText;
    /// <summary>
    /// Null marks a plain text phase. This gates NextButtonOnClick, and it stays set until the next
    /// SetDialogData call replaces it.
    /// </summary>
    List<SODialog> choices;
    /// <summary>
    /// Grows for the life of this view. DestroyActors only hides these objects, so they can be
    /// reused later.
    /// </summary>
    List<GameObject> rightActors = new List<GameObject>();
    /// <summary>
    /// Holds the buttons of the current phase. A count above zero is what IsOnChoiceDialog reports.
    /// </summary>
    List<GameObject> choicesGameObject;
    GameObject transparantLayer;

    //-------------------------
    //  Delegates
    //-------------------------
    public delegate void DialogNextButtonDelegate(DialogViewHandler sender);
    public delegate void DialogChoicesButtonDelegate(DialogViewHandler sender, SODialog currentDialog, SODialog nextDialog);
    public event DialogNextButtonDelegate OnDialogNextButtonClicked;
    public event DialogChoicesButtonDelegate OnDialogChoicesButtonClicked;


    //-------------------------
    //  Unity Management
    //-------------------------

    void Awake()
    {
        // Created in Awake, so ClearChoices and IsOnChoiceDialog need Awake to have run first.
        choicesGameObject = new List<GameObject>();
        // The view's own Button acts as the "next" click area, so this GameObject must carry a
        // Button component.
        gameObject.GetComponent<Button>().onClick.AddListener(NextButtonOnClick);
    }

    public void ClearChoices(){
        foreach (GameObject go in choicesGameObject)
        {
            Destroy(go);
        }

        choicesGameObject.Clear();

        if(transparantLayer != null)
               Destroy(transparantLayer);
    }

    public void SetDialogData(DialogData data) {
        // Clearing first keeps buttons and dimming layers from piling up across phases.
        ClearChoices();

        currentText = LanguageManager.Instance.GetTextValue(data.text);
        choices = data.choices;

        // Text is only written when there are no choices, so during a choice phase the chat box
        // keeps the previous text.
        if (choices == null)
        {
            // The text is placed on the left only when an actor is present and named
            // "Actor.MB.Roub". A null actor gives false.
            SetText(currentText, data.actor != null ? (data.actor.actorName == "Actor.MB.Roub") : false);
        }

        // A null actor makes SetActor return at once, leaving the actors shown as they were.
        SetActor(data.actor);

        if (choices != null) {
            transparantLayer = CreateTransparantLayer();
            // UI siblings later in the list draw on top. Since the layer was just appended, moving
            // the panel last puts the choices above the dimming.
            choicesPanel.GetComponent<RectTransform>().SetAsLastSibling();

            foreach (SODialog dialog in choices){
                GameObject go = Instantiate(choicesPrefab);
                go.GetComponent<RectTransform>().SetParent(choicesPanel.GetComponent<RectTransform>(), false);
                go.GetComponent<Animator>().SetBool("onTalk", true);

                go.GetComponent<DialogChoicesHandler>().SODialog = dialog;

                go.GetComponent<DialogChoicesHandler>().OnChoicesButtonClicked+=new DialogChoicesHandler.ChoicesButtonDelegate(ChoicesButtonOnClick);
                choicesGameObject.Add(go);
            }
        }
    }

    /// <summary>
    /// Builds a half-transparent black image sized to the screen in pixels, for example 1920x1080
    /// on a 1920x1080 screen, with its pivot at the bottom-left.
    /// </summary>
    GameObject CreateTransparantLayer() {
        GameObject TransparantLayer = new GameObject("Transparant Layer");
        TransparantLayer.AddComponent<RectTransform>();
        TransparantLayer.GetComponent<RectTransform>().pivot = new Vector2(0, 0);
        TransparantLayer.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(), true);
        TransparantLayer.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);        
        TransparantLayer.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);

        return TransparantLayer;
    }

    void SetActor(DialogActor actor) {
        
        if (actor == null)
        {
            return;
        }

        // When this actor speaks, every right-side actor loses focus.
        if(actor.actorName == "Actor.MB.Roub")
        {
            leftActor.GetComponent<DialogActorHandler>().SetActor(actor);
            foreach (GameObject go in rightActors)
            {
                go.GetComponent<DialogActorHandler>().LostFocus();
            }

               
        }
        else
        {
            // A linear search compares each shown name with the localized actor name. Objects that
            // don't match are hidden, and if several match, the last one wins.
            bool isAvailable = false;
            GameObject actorGameObject = null;

            foreach (GameObject go in rightActors)
            {
                string name = go.GetComponent<DialogActorHandler>().ActorNameText;
                DialogActorHandler handler = go.GetComponent<DialogActorHandler>();
                if (name == LanguageManager.Instance.GetTextValue(actor.actorName))
                {
                    isAvailable = true;
                    actorGameObject = go;
                }

                else
                {
                    handler.HideActor();
                }   
            }

            if (!isAvailable)
            {
                GameObject go = Instantiate(rightActorPrefab);
                go.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(), false);
                go.GetComponent<DialogActorHandler>().SetActor(actor);
                rightActors.Add(go);

                actorGameObject = go;
            }

            actorGameObject.GetComponent<DialogActorHandler>().SetActor(actor);
            // Moving it to the last sibling draws the speaking actor above the other right-side
            // actors.
            actorGameObject.GetComponent<RectTransform>().SetAsLastSibling();
            leftActor.GetComponent<DialogActorHandler>().LostFocus();
        }
    }

    void SetText(string text, bool leftActor = false) {
        chatBox.GetComponent<DialogChatHandler>().chatText.text = text;
        chatBox.GetComponent<DialogChatHandler>().IsActorOnLeft(leftActor);
    }

    public void PopChat(bool state) {
        chatBox.GetComponent<Animator>().SetBool("onTalk", state);
    }

    /// <summary>
    /// Only hides the actors; the right-side objects stay in rightActors for reuse.
    /// </summary>
    public void DestroyActors() {

        leftActor.GetComponent<DialogActorHandler>().HideActor();

        foreach (GameObject go in rightActors)
        {
            go.GetComponent<DialogActorHandler>().HideActor();
        }
    }

    void ChoicesButtonOnClick(DialogChoicesHandler sender, SODialog nextDialog) {
        // Destroy is deferred to the end of the frame, so sender.SODialog can still be read below
        // after the buttons are cleared.
        ClearChoices();

        if (OnDialogChoicesButtonClicked != null)
        {
            OnDialogChoicesButtonClicked(this, sender.SODialog, nextDialog);
        }
    }

    public void NextButtonOnClick()
    {
        // Ignored during a choice phase, so the player can only advance by picking a choice.
        if (choices == null && OnDialogNextButtonClicked != null)
            OnDialogNextButtonClicked(this);
    }

    public bool IsOnChoiceDialog() {
        return choicesGameObject.Count > 0;
    }

    /// <summary>
    /// Simulates a click on the last choice button. It returns false when there are no buttons or
    /// the last one has no DialogChoicesHandler, which Unity's object-to-bool conversion treats as
    /// false.
    /// </summary>
    public bool DoEndChoiceDialog()
    {
        if (IsOnChoiceDialog() && choicesGameObject[choicesGameObject.Count-1].GetComponent<DialogChoicesHandler>())
        {
            choicesGameObject[choicesGameObject.Count - 1].GetComponent<DialogChoicesHandler>().ChoicesButtonOnClick();
            return true;
        }        

        return false;
    }
}
