/*
 * Lets the child text remove its parent PopupMessage, destroying the whole popup object and not
 * just the text.
 */
using UnityEngine;

public class PopupText : MonoBehaviour {

	public void RemoveMe () {
		gameObject.transform.parent.GetComponent<PopupMessage> ().RemoveMe ();
	}
}
