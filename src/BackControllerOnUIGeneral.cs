/*
 * Handles the Android back key in general UI by checking situations in a fixed order. It ignores
 * the key during tutorials, petticle bonding, line tracing, or story playback, battle or pause,
 * and during dialogs it only ends a choice dialog. Otherwise it closes the active window or
 * mini-game result box, or toggles a quit confirmation dialog that quits the application when
 * confirmed.
 */
using SmartLocalization;
using Alriria.Core;
using UnityEngine;

[RequireComponent(typeof(UIGeneralManager))]
public class BackControllerOnUIGeneral : AndroidBackHandler
{
	private GameObject quitConfirmationWindow;

	void Start ()
	{
		quitConfirmationWindow = null;
	}

	public override void BackActionOnAndroid ()
	{
		base.BackActionOnAndroid ();

		// prevent click back on tutorial
		if (TutorialController.shared () != null && TutorialController.shared ().GetIsOnTutorial ()) {
			return;
		}
		
		// Any existing bonding manager blocks back, not only an active session, since only
		// non-null is checked.
		if (PetticleBondingManager.shared () != null) {
			return;
		}

        if(Alriria.Core.SingletonMonoBehaviour<Alriria.ChemQuest.Minigame.LineTracingManager>.shared() != null) {
            return;
        }

		// if on dialog, prevent back, skip dialog instead.
		if (DialogViewController.shared () != null && DialogViewController.shared ().IsOnDialog ()) {
			if (DialogViewController.shared ().IsOnChoiceDialog ()) {
				DialogViewController.shared ().DoEndChoiceDialog ();
			}

			return;
		}

		if (StoryManager.shared () != null) {
			if (StoryManager.shared ().isPlaying || StoryManager.shared ().isOnBattle || StoryManager.shared ().isPause) {
				return;
			}
		}

		// if active window is not null, (window is currently on UI) close the window
		if (UIGeneralManager.shared ().activeWindow != null) {
			// The window is cleared only when its handler reports true; otherwise it stays active
			// and the next back press goes to it again.
			if (UIGeneralManager.shared ().activeWindow.GetComponent<BaseUIMenuManager> ().AndroidBackOnClick (false)) {
				UIGeneralManager.shared ().activeWindow = null;
			}
			return;
		}
		
		if (MiniGameResultBoxHandler.shared () != null && MiniGameResultBoxHandler.shared ().gameObject.activeSelf) {
			MiniGameResultBoxHandler.shared ().CLOSE ();
			return;
		}

		// A second back press while the quit dialog is open cancels it, so back toggles the
		// dialog.
		if (quitConfirmationWindow != null) {
			quitConfirmationWindow.GetComponent<ConfirmationDialogController> ().ButtonCancleOnClick ();
			return;
		}

		quitConfirmationWindow = Instantiate (SingletonMonoBehaviour<PrefabLibrary>.shared ().prefabConfirmationDialogBox);
		// Parenting under this object and resetting scale and position places the dialog at this
		// object's origin at native size.
		quitConfirmationWindow.transform.SetParent (this.transform);
		quitConfirmationWindow.transform.localScale = Vector3.one;
		quitConfirmationWindow.transform.localPosition = Vector3.zero;

		ConfirmationDialogController x = quitConfirmationWindow.GetComponent<ConfirmationDialogController> ();
		x.SetConfirmationText (LanguageManager.Instance.GetTextValue ("Popup.Confirmation.Quit.Title"), LanguageManager.Instance.GetTextValue ("Popup.Confirmation.Quit.Message"));
		x.ConfirmationDialog_OnConfirm += ConfirmationDialog_OnConfirm;
		x.ConfirmationDialog_OnCancel += ConfirmationDialog_OnCancel;
	}

	public void ConfirmationDialog_OnConfirm (GameObject sender)
	{
		Destroy (sender);
		quitConfirmationWindow = null;
		Application.Quit (); // doQuitGame
	}

	public void ConfirmationDialog_OnCancel (GameObject sender)
	{
		Destroy (sender);
		quitConfirmationWindow = null;
	}
}
