/*
 * An item list row whose title text and check toggle state can be set from outside.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemListContentViewer : ContentViewer {

	public GameObject CheckToggle;

	public virtual void SetTitle (string str) {
		title.text = str;
	}

	public virtual void SetIsChecked (bool val) {
		CheckToggle.GetComponent<Toggle>().isOn = val;
	}
}
