/*
 * Lifts this object 20 units above the position recorded in Awake while its toggle is on and puts
 * it back when the toggle is off. The click event, carrying the object, fires only when the toggle
 * switches on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleUpHandler : MonoBehaviour {
	public delegate void ToggleClickedDelegate(GameObject sender);
	public event ToggleClickedDelegate onToggleClicked;
	Vector2 originalPosition;
	public Toggle toggle;

	public Toggle Toggle{
		get{
			return toggle;
		}
		set{
			toggle = value;
		}
	}

	void Awake(){
		originalPosition = gameObject.GetComponent<RectTransform>().anchoredPosition;
		Toggle = GetComponent<Toggle> ();
		Toggle.onValueChanged.AddListener (ToggleOnValueChanged);
	}

	public void ToggleOnValueChanged(bool value){
		Vector2 pos = new Vector2(0f,20f);
		pos += originalPosition;

		gameObject.GetComponent<RectTransform>().anchoredPosition = (value==true) ? pos : originalPosition ;
		if(value == true){
			if(onToggleClicked!=null)
				onToggleClicked(gameObject);
		}
	}
}
