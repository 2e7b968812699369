/*
 * Runs a linked chain of SODialog assets as one conversation at a time and reports each step
 * through the delegates in DialogEvent. DoConversation starts a chain only when none is active and
 * raises onStarted, then onTextPhase. ContinueDialog moves to nextDialog and raises onTextPhase,
 * or raises onEnded when the chain has no next entry. DialogData copies the fields a view needs
 * from each asset, including the actor and choices when the asset has them. The delegates are
 * called without a null check, so handlers must be set before a conversation starts.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;


namespace Alriria.Core.Controller
{
    public class DialogEvent
    {
        public delegate void DialogScriptDelegate();
        public delegate void DialogScriptDelegateWithData(DialogData data);

        public DialogScriptDelegateWithData onStarted;
        public DialogScriptDelegateWithData onEnded;
        public DialogScriptDelegateWithData onTextPhase;
    }



    /// <summary>
    /// 대화 시스템을 관리.
    /// </summary>
    public class DialogController : Singleton<DialogController> {



        /// <summary>
        /// Set to null when a conversation ends, and a null value is what allows DoConversation to
        /// start a new one.
        /// </summary>
        DialogData currentDialog;
        public DialogEvent events;

        public DialogController()
        {
            Init();
        }

        /// <summary>
        /// Creating a new DialogEvent removes all handlers that were attached before.
        /// </summary>
        public void Init()
        {
            this.currentDialog = null;
            this.events = new DialogEvent();
        }

        /// <summary>
        /// Called from Unity.
        /// </summary>
        /// <param name="pSODialog">P SO dialog.</param>
        public void DoConversation(SODialog pSODialog)
        {

            // Calls made while a conversation is running are ignored, and so are null assets.
            if (pSODialog != null && this.currentDialog == null)
            {

                this.currentDialog = new DialogData(pSODialog);
                this.events.onStarted(this.currentDialog);
                WriteText();
            }
        }

        /// <summary>
        /// 다음 대화 진행.
        /// </summary>
        public void ContinueDialog()
        {
            if (currentDialog != null)
            {
                ContinueDialog(currentDialog.currentDialog, currentDialog.nextDialog);
            }
        }

        /// <summary>
        /// When there is no next dialog, the current asset is wrapped again so that onEnded
        /// receives data for the last line shown, and then the controller goes idle.
        /// </summary>
        public void ContinueDialog(SODialog pCurrentSODialog, SODialog pNextSODialog)
        {

                if (pNextSODialog != null)
                {
                    this.currentDialog = new DialogData(pNextSODialog);
                    WriteText();

                }
                else
                {
                    this.currentDialog = new DialogData(pCurrentSODialog);
                    EndConversation();
                }
        }

        void WriteText()
        {
            if (this.currentDialog != null)
            {
                this.events.onTextPhase(this.currentDialog);
            }
        }

        void EndConversation()
        {
            if (this.currentDialog != null)
            {
                this.events.onEnded(this.currentDialog);
                this.currentDialog = null;
            }
        }

    }

    public class DialogData
    {

        public string text;
        public SODialog currentDialog;
        public SODialog nextDialog;
        public DialogActor actor;
        public AudioSource dialogAudio;
        public List<SODialog> choices;


        /// <summary>
        /// dialogAudio and actor are filled only for a ConversationDialog that has an actor. The
        /// avatar is picked from the actor by the dialog's emotion.
        /// </summary>
        public DialogData(SODialog pSODialog)
        {
            this.currentDialog = pSODialog;
            this.text = pSODialog.dialogText;
            this.nextDialog = pSODialog.nextDialog;
            this.actor = null;
            this.choices = null;

            if (pSODialog is ConversationDialog)
            {

                ConversationDialog temp;
                temp = pSODialog as ConversationDialog;
                if (temp.actor)
                {
                    actor = new DialogActor();
                    this.actor.actorAvatar = temp.actor.GetAvatarBasedOnEmotion(temp.emotion);
                    this.actor.actorName = temp.actor.actorName;
                    this.dialogAudio = temp.dialogAudio;
                }

            }

            if (pSODialog is ChoicesDialog)
            {
                ChoicesDialog temp;
                temp = pSODialog as ChoicesDialog;
                // Shares the asset's list object; it is not copied.
                choices = temp.choices;
            }
        }
    }


    public class DialogActor
    {

        public string actorName;
        public Sprite actorAvatar;
    }
}
