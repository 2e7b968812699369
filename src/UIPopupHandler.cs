/*
 * Closes a popup when it is clicked. It plays a return sound if an AudioController exists, raises
 * OnPopupDestroyed with this GameObject, then deactivates the parent object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Alriria.Core;

/// <summary>
/// Ui popup handler.
/// To be added to a UIPopup
/// </summary>
public class UIPopupHandler : MonoBehaviour, IPointerClickHandler {

	public delegate void UIPopupHandlerDelegate(GameObject sender);
	public event UIPopupHandlerDelegate OnPopupDestroyed;

	public void OnPointerClick (PointerEventData eventData) {

		AudioClip ClickSE = Resources.Load<AudioClip> ("SFX/UI/SE69_UI_Select_BtnReturn");
		if (AudioController.shared () != null) {
			AudioController.shared ().PlayClipAtPoint (ClickSE, Vector3.zero);
		}

		// Subscribers are notified before the parent is hidden.
		if(OnPopupDestroyed != null) {
			OnPopupDestroyed(this.gameObject);
		}

		transform.parent.gameObject.SetActive(false);
	}
}
