/*
 * Helpers that tutorial steps can call to act for the player: a simulated tap at an object's
 * position, or using the battle item at index 0.
 */
using UnityEngine;
using Alriria.Core;

public class TutorialObjectHandler : MonoBehaviour {

	public void Tap(GameObject sender) {
		if (SingletonMonoBehaviour<InputManager>.shared() == null) {
			return;
		}

		Vector2 pos = sender.transform.position;
		// Forced-touch mode is on only around this single simulated touch.
		SingletonMonoBehaviour<InputManager>.shared().isForceTouchOnce = true;
		SingletonMonoBehaviour<InputManager>.shared().SendTouches(new Alriria.Core.TouchInput[]{new Alriria.Core.TouchInput(0, pos, TouchPhase.Began)});
		SingletonMonoBehaviour<InputManager>.shared().isForceTouchOnce = false;

	}

	public void UsePotion() {
		SingletonMonoBehaviour<BattleManager>.shared().UseItem(0);
	}

}
