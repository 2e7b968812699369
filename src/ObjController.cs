/*
 * Base for objects the player can talk to. Talk attaches dialog start and end handlers and picks
 * the highest-priority DialogTrigger whose Talk() succeeds, keeping its state requirement. It also
 * records Talk progress on the quest for the actor. Each handler detaches itself after firing, and
 * both are detached at once when no trigger succeeds. On dialog end the talking animation is
 * turned off and the dialog's action is passed on to a DialogExecutor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alriria.Core;
using Alriria.Core.Controller;

public class ObjController : MonoBehaviour
{
    protected SOStateRequirement onCurrentState;
    protected DialogExecutor dExecutor;

    public SOActor actor;

    /// <summary>
    /// Fetches the DialogExecutor on this object, adding one if absent, and caches it.
    /// </summary>
    public DialogExecutor dialogExecutor
    {
        get
        {
            if (dExecutor == null)
            {
                if (gameObject.GetComponent<DialogExecutor>() == null) {
                    gameObject.AddComponent<DialogExecutor>();
                }
                dExecutor = gameObject.GetComponent<DialogExecutor>();
            }

            return dExecutor;
        }
    }

    void Awake()
    {
        onCurrentState = null;
    }

    virtual public void Talk()
    {
        Talk(null);
    }

    virtual public void Talk (GameObject speaker)
    {
        onCurrentState = null;

        // Attached before PickDialog, which detaches them again when no trigger fires.
        Singleton<DialogController>.shared().events.onStarted += OnDialogStarted;
        Singleton<DialogController>.shared().events.onEnded += OnDialogEnded;

        onCurrentState = PickDialog();

        // Quest progress is recorded even when no dialog was found.
        Singleton<QuestController>.shared().UpdateQuest(MissionType.Talk, actor, 1, false);
    }

    virtual protected SOStateRequirement PickDialog ()
    {
        List<DialogTrigger> sortedTrigger = new List<DialogTrigger>(gameObject.GetComponents<DialogTrigger>());
        if (sortedTrigger != null) {
            // Sorts by descending priority, so priorities 1, 5, 3 are tried as 5, 3, 1; ties keep
            // no guaranteed order.
            sortedTrigger.Sort((DialogTrigger lh, DialogTrigger rh) => {
                return rh.priority.CompareTo(lh.priority);
            });

            foreach (DialogTrigger trigger in sortedTrigger) {
                if (trigger.Talk()) {
                    return trigger.stateRequirement;
                }
            }
        }

        Debug.LogWarning ("This NPC no Dialog Found");
        Singleton<DialogController>.shared().events.onStarted -= OnDialogStarted;
        Singleton<DialogController>.shared().events.onEnded -= OnDialogEnded;

        return null;
    }

    virtual public void OnDialogStarted(DialogData data)
    {
        if (GetComponentInChildren<Animator> () != null) {
            GetComponentInChildren<Animator> ().SetBool ("IsTalking", true);
        }
        Singleton<DialogController>.shared().events.onStarted -= OnDialogStarted;
    }

    virtual public void OnDialogEnded(DialogData data)
    {
        if (GetComponentInChildren<Animator> () != null) {
            GetComponentInChildren<Animator> ().SetBool ("IsTalking", false);
        }
        Singleton<DialogController>.shared().events.onEnded -= OnDialogEnded;

        // Passes on the requirement stored by the last Talk, which is null if no trigger fired.
        dialogExecutor.DialogContinueAction(data.currentDialog.dialogAction, actor, onCurrentState);
    }

    protected void OnDestroy()
    {
        // Removing a handler that is not attached has no effect, so both are removed in case the
        // object is destroyed mid-dialog.
        Singleton<DialogController>.shared().events.onStarted -= OnDialogStarted;
        Singleton<DialogController>.shared().events.onEnded -= OnDialogEnded;
    }
}
