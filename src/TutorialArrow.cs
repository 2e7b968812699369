/*
 * Bobs the object 5 units up and back, each leg taking 0.5 seconds, endlessly.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour {
	private int distance = 5;

	void Start() {
		iTween.MoveBy(
			this.gameObject, 
			iTween.Hash(
				"y", distance, 
				"easeType", iTween.EaseType.easeInOutQuad, 
				"loopType", "pingPong",
				"time", 0.5f
				)
			);
	}
}
