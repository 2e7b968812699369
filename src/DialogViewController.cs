/*
 * Connects the DialogController singleton's events to an on-screen dialog view. Awake initializes
 * the controller and subscribes to its started, ended and text-phase events. The view object is
 * built lazily by the DialogGameObject getter: it is parented under this canvas, its handler's
 * next and choice events are wired here, and it is registered with the HUD controller when one
 * exists. Clicks from the view go back into DialogController.ContinueDialog. onStarted tears down
 * any previous view before rebuilding it, onEnded hides and destroys it, and OnDestroy
 * unsubscribes.
 */
using System.Collections.Generic;
using Alriria.Core;
using Alriria.Core.Controller;
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class DialogViewController : SingletonMonoBehaviour<DialogViewController> {

    /// <summary>
    /// Any read while no view exists creates one, so onStarted, onEnded and onTextPhase can rely on
    /// a live handler without checking first.
    /// </summary>
    public GameObject DialogGameObject
    {
        get
        {
            if (dialogGameObject == null)
            {
                dialogGameObject = Instantiate(dialogPrefab);
                // worldPositionStays is false, so the prefab keeps its own local layout under this
                // canvas's RectTransform.
                dialogGameObject.GetComponent<RectTransform>().SetParent(SingletonMonoBehaviour<DialogViewController>.shared().GetComponent<RectTransform>(), false);
                // These two subscriptions are mirrored by the removals in DestroyDialogGameObject;
                // a change to one side must be made to the other as well.
                dialogGameObject.GetComponent<DialogViewHandler>().OnDialogNextButtonClicked +=new DialogViewHandler.DialogNextButtonDelegate(OnDialogNextButtonClicked);
                dialogGameObject.GetComponent<DialogViewHandler>().OnDialogChoicesButtonClicked += new DialogViewHandler.DialogChoicesButtonDelegate(OnDialogChoicesButtonClicked);

                // The HUD registration is skipped when no HUDMenuContoller instance exists, and it
                // is undone in DestroyDialogGameObject.
                if(SingletonMonoBehaviour<HUDMenuContoller>.shared() != null)
                    SingletonMonoBehaviour<HUDMenuContoller>.shared().AddHUDObject(dialogGameObject);
            }
            

            return dialogGameObject;
        }
    }
    string text;
    List<SODialog> choices;
    
    public GameObject dialogPrefab;
    public GameObject choicesPrefab;

    private GameObject dialogGameObject;
    private List<GameObject> choicesGameObject = new List<GameObject>();

	/// <summary>
	/// Set to true in onStarted and to false in onEnded.
	/// </summary>
	public bool isInConversation;
	// Use this for initialization
	void Awake () {
		isInConversation = false;
		Singleton<DialogController>.shared().Init();
		Singleton<DialogController>.shared().events.onStarted += onStarted;
		Singleton<DialogController>.shared().events.onEnded += onEnded;
		Singleton<DialogController>.shared().events.onTextPhase += onTextPhase;
	}

	void DestroyDialogGameObject() {
		if(dialogGameObject != null)
		{
                // A freshly built delegate still removes the earlier one, because delegate
                // equality compares the target and the method.
                dialogGameObject.GetComponent<DialogViewHandler>().OnDialogNextButtonClicked -= new DialogViewHandler.DialogNextButtonDelegate(OnDialogNextButtonClicked);
                dialogGameObject.GetComponent<DialogViewHandler>().OnDialogChoicesButtonClicked -= new DialogViewHandler.DialogChoicesButtonDelegate(OnDialogChoicesButtonClicked);

                if (SingletonMonoBehaviour<HUDMenuContoller>.shared() != null)
                    SingletonMonoBehaviour<HUDMenuContoller>.shared().RemoveHUDObject(dialogGameObject);

				Destroy(dialogGameObject);
				// Unity's Destroy only takes effect at the end of the frame, so nulling the field
				// at once makes the getter and IsOnDialog see the view as gone right away.
				dialogGameObject = null;
		}
    }
    void DestroyChoicesGameObject() {
        foreach (GameObject go in choicesGameObject)
        {
            Destroy(go);
        }

        choicesGameObject.Clear();
    }

	void onStarted(DialogData data) {
        isInConversation = true;
		// Clearing leftovers first means each conversation starts on a fresh view. The getter on
		// the next line then rebuilds it.
		DestroyDialogGameObject();
        DestroyChoicesGameObject();

						
		DialogGameObject.GetComponent<DialogViewHandler>().PopChat(true);
	}

	void onEnded(DialogData data){
        isInConversation = false;

        // If no view exists at this point, the getter creates one just for these calls, and
        // DestroyDialogGameObject removes it right after.
        DialogGameObject.GetComponent<DialogViewHandler>().PopChat(false);
        DialogGameObject.GetComponent<DialogViewHandler>().DestroyActors();

		DestroyDialogGameObject();
    }

    /// <summary>
    /// Each text phase replaces the view's contents, including any choice buttons from the phase
    /// before.
    /// </summary>
    void onTextPhase(DialogData data){
        DialogGameObject.GetComponent<DialogViewHandler>().SetDialogData(data);
    }

    void OnDialogChoicesButtonClicked(DialogViewHandler sender, SODialog currentDialog, SODialog nextDialog)
    {
        // A null sender is ignored. Otherwise the choice's own dialog and its follow-up are handed
        // to the controller.
        if (sender != null){
            Singleton<DialogController>.shared().ContinueDialog(currentDialog, nextDialog);
        }
    }

    void OnDialogNextButtonClicked(DialogViewHandler sender)
    {
        if(sender != null) {
            Singleton<DialogController>.shared().ContinueDialog();
        }
    }

	void OnDestroy () {
		Singleton<DialogController>.shared().events.onStarted -= onStarted;
		Singleton<DialogController>.shared().events.onEnded -= onEnded;
		Singleton<DialogController>.shared().events.onTextPhase -= onTextPhase;
	}

    /// <summary>
    /// True from the first getter access until DestroyDialogGameObject runs.
    /// </summary>
    public bool IsOnDialog() {
        return dialogGameObject != null;
    }

    public bool IsOnChoiceDialog() {
        if (dialogGameObject == null)
            return false;

        else if (dialogGameObject.GetComponent<DialogViewHandler>() != null && dialogGameObject.GetComponent<DialogViewHandler>().IsOnChoiceDialog())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The &amp;&amp; short-circuit means the handler is only asked to end a choice when choices
    /// are showing. The result tells whether a choice was actually picked.
    /// </summary>
    public bool DoEndChoiceDialog() {
        if (IsOnChoiceDialog() && dialogGameObject.GetComponent<DialogViewHandler>().DoEndChoiceDialog())
        {
            return true;
        }

        return false;
    }
}
