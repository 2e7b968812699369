/*
 * On click, calls TutorialCanvasOnClick with this object on each enabled ITutorialCanvasDelegate
 * component of every listed object.
 */
using System.Collections.Generic;
using UnityEngine;
using Alriria.Core;

public class TutorialCanvasObject : MonoBehaviour {

    public List<GameObject> delegates;

    public void OnClick () {
		// Walks a copy of the list, so callbacks may change delegates.
		foreach(GameObject go in delegates.ToArray()) {
			MonoBehaviour[] cbs = go.GetComponents<MonoBehaviour>();
			foreach (MonoBehaviour cb in cbs) {
				if (cb is ITutorialCanvasDelegate && cb.enabled) {
					ITutorialCanvasDelegate look = cb as ITutorialCanvasDelegate;
					look.TutorialCanvasOnClick(gameObject);
				}
			}
		}
	}
}
