/*
 * Starts its dialog through the shared DialogController when a dialog is set and its optional
 * state requirement is met, and reports whether it started.
 */
using UnityEngine;
using Alriria.Core;
using Alriria.Core.Controller;

public class DialogTrigger : MonoBehaviour {

	[Tooltip("Higher Number, Higher Priority")]
	public int priority;

    public SODialog dialog;
    public SOStateRequirement stateRequirement;

	public bool Talk() {
		
		if (dialog == null) return false;

		if ( stateRequirement == null || stateRequirement.isGameStateMeet() ) {
			Singleton< DialogController >.shared().DoConversation( dialog );
			return true;
		}

		return false;
	}

	/// <summary>
	/// Wraps Talk with a void return and drops whether the dialog started.
	/// </summary>
	public void ButtonTalk() {
		Talk ();
	}
}
