using System.Collections.Generic;
using UnityEngine;

//simple Dialog container
public class SODialog : ScriptableObject
{
    public string dialogText;
    public SODialog nextDialog;

    /// <summary>
    /// Drawn in the inspector as flags, so several actions can be combined.
    /// </summary>
    [BitMask(typeof(DialogActionType))]
    public DialogActionType dialogAction;
}

//have the actor and emotion
public class ConversationDialog : SODialog
{
    public SOActor actor;
    public EmotionType emotion;
    public AudioSource dialogAudio;
}

//have the options
public class ChoicesDialog : ConversationDialog
{
    public List<SODialog> choices;
}

//each option
public class ChoicesOptionDialog : SODialog
{
    public Sprite icon;
}
