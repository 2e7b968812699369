/*
 * Calls an overridable hook when Escape is released, on Android only; the base hook does nothing.
 */
using UnityEngine;
using Alriria.Core;

public class AndroidBackHandler : MonoBehaviour
{

	void Update ()
	{
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyUp (KeyCode.Escape)) {
				BackActionOnAndroid ();
			}

		}
	}

	public virtual void BackActionOnAndroid ()
	{
	}
}
