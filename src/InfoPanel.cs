/*
 * Base info popup with title and detail parts that docks its panel left or right or removes
 * itself.
 */
using UnityEngine;

public class InfoPanel : MonoBehaviour {
	// Component
	public GameObject panel;
	public GameObject title;
	public GameObject detail;

	public virtual void Destroy(){
		Destroy(this.gameObject);
	}
	
	public virtual void ShowOnLeft(){
		// Both anchors at x = 0 stretch the panel full height along the parent's left edge, and
		// the pivot keeps it growing rightward.
		panel.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0f);
		panel.GetComponent<RectTransform>().anchorMax = new Vector2(0f, 1f);
		panel.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
	}
	
	public virtual void ShowOnRight(){
		panel.GetComponent<RectTransform>().anchorMin = new Vector2(1f, 0f);
		panel.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 1f);
		panel.GetComponent<RectTransform>().pivot = new Vector2(1f, 0.5f);
	}
}
