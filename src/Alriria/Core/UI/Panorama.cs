using UnityEngine;
using System.Collections;
using Alriria.Core.Utility;

namespace Alriria.Core.UI {
/// <summary>
/// Cinematic bars over the top and bottom of the screen. barHeight is the part of the screen height
/// each bar covers; it slides toward barSize on PanoramicStart and back to 0 on PanoramicStop.
/// </summary>
public class Panorama : MonoBehaviour {
	public float barSize = 0.12f;
	//screen height per second
	public float slideSpeed = 0.5f;
	public float barHeight;

	private float targetHeight;
	private Coroutine timer;

	void Update() {
		barHeight = GameUtility.changeTowards(barHeight, targetHeight, slideSpeed, Time.deltaTime);
	}

	/// <summary>
	/// The bars slide out again after duration seconds; a negative duration keeps them until
	/// PanoramicStop.
	/// </summary>
	public void PanoramicStart(int duration) {
		stopTimer();
		targetHeight = barSize;
		if (duration >= 0) {
			timer = StartCoroutine(stopAfter(duration));
		}
	}

	public void PanoramicStop() {
		stopTimer();
		targetHeight = 0f;
	}

	void stopTimer() {
		if (timer != null) {
			StopCoroutine(timer);
			timer = null;
		}
	}

	IEnumerator stopAfter(float duration) {
		yield return new WaitForSeconds(duration);
		timer = null;
		PanoramicStop();
	}
}
}
