/*
 * Shows a floating message whose child "PopupText" plays an animator trigger. It chooses
 * "DamagePopup" or "NormalPopup", applies a uniform scale, and can delay the start.
 */
using UnityEngine;
using System.Collections;

public class PopupMessage : MonoBehaviour {
	/// <summary>
	/// The default call uses scale 0.01, the normal animation and no delay.
	/// </summary>
	public void StartPopup() {
		StartPopup (false, 0.01f);
	}

	public void StartPopup( bool isAnimated, float size = 1.0f ,float delay = 0) {

		transform.localScale = new Vector3(size, size, size);
		if( isAnimated ) {
			StartCoroutine( DoAnimation( "DamagePopup", delay ) );
		} else {
			StartCoroutine( DoAnimation( "NormalPopup", delay ) );
		}
	}

	/// <summary>
	/// Waits delay seconds, then fires the trigger on the child's Animator.
	/// </summary>
	IEnumerator DoAnimation( string trigger, float delay = 0 ) {

		yield return new WaitForSeconds( delay );

		transform.FindChild ("PopupText").GetComponent<Animator> ().SetTrigger (trigger);
	}

	public void RemoveMe() {
		Destroy(gameObject);
	}
}
