/*
 * Shows a title and message and reports confirm or cancel clicks to subscribers through events,
 * passing its own GameObject as sender. The Android back action is routed to cancel.
 */
using UnityEngine;

using TMPro;

public class ConfirmationDialogController : BackControllerOnUIGeneral
{
	#region delegate
	public delegate void ConfirmationDialogDelegate(GameObject sender);
	public event ConfirmationDialogDelegate ConfirmationDialog_OnConfirm;
	public event ConfirmationDialogDelegate ConfirmationDialog_OnCancel;

	#endregion delegate

	#region Component

	public TextMeshProUGUI titleText;
	public TextMeshProUGUI messageText;

	#endregion Component

	#region Method

	public void SetConfirmationText(string title, string message)
	{
		titleText.text = title;
		messageText.text = message;
	}

	public void ButtonConfirmOnClick()
	{
		// The event fires only when something has subscribed; with no listener the click does
		// nothing.
		if (ConfirmationDialog_OnConfirm != null)	ConfirmationDialog_OnConfirm(this.gameObject);
	}

	public void ButtonCancleOnClick()
	{
		if (ConfirmationDialog_OnCancel != null)	ConfirmationDialog_OnCancel(this.gameObject);
	}

	public override void BackActionOnAndroid ()
	{
		// Runs the base back handling first, then raises the same cancel event as the button.
		base.BackActionOnAndroid ();
		ButtonCancleOnClick ();
	}

	#endregion Method
}
