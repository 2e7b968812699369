using UnityEngine;
using System.Collections;
using Alriria.Core.Utility;

namespace Alriria.Core.UI {
/// <summary>
/// Covers the screen with fadeColor by moving its alpha to 1 (fade out) and uncovers it by moving
/// it back to 0. Only one fade runs at a time; each call replaces the fade before it.
/// </summary>
public class Fader : SingletonMonoBehaviour<Fader> {
	public Color fadeColor = new Color(0f, 0f, 0f, 0f);
	//alpha per second, set by FadeStart and used by FadeStop
	public float fadeSpeed = 1f;

	public delegate void FaderDelegate(GameObject sender);

	/// <summary>
	/// Raised each time a fade out has fully covered the screen.
	/// </summary>
	public event FaderDelegate OnFadeOutEnd;

	private Coroutine fade;

	/// <summary>
	/// The screen starts fully covered and clears in the given number of seconds.
	/// </summary>
	public void FadeIn(float time) {
		fadeColor.a = 1f;
		run(fadeTo(0f, 1f / time));
	}

	/// <summary>
	/// Covers the screen at speed (alpha per second), keeps it covered for duration seconds and
	/// clears it again at the same speed. A negative duration keeps it covered until FadeStop.
	/// </summary>
	public void FadeStart(float duration, float speed) {
		fadeSpeed = speed;
		run(fadeOut(duration));
	}

	/// <summary>
	/// Clears the screen at the speed of the last FadeStart.
	/// </summary>
	public void FadeStop() {
		run(fadeTo(0f, fadeSpeed));
	}

	public void InstantFadeStop() {
		run(null);
		fadeColor.a = 0f;
	}

	void run(IEnumerator routine) {
		if (fade != null) {
			StopCoroutine(fade);
		}
		fade = routine != null ? StartCoroutine(routine) : null;
	}

	IEnumerator fadeOut(float duration) {
		yield return fadeTo(1f, fadeSpeed);

		if (OnFadeOutEnd != null) {
			OnFadeOutEnd(gameObject);
		}

		if (duration >= 0f) {
			yield return new WaitForSeconds(duration);
			yield return fadeTo(0f, fadeSpeed);
		}
	}

	IEnumerator fadeTo(float alpha, float speed) {
		while (fadeColor.a != alpha) {
			yield return null;
			// changeTowards lands exactly on alpha, so the loop ends.
			fadeColor.a = GameUtility.changeTowards(fadeColor.a, alpha, speed, Time.deltaTime);
		}
	}
}
}
