using UnityEngine;

public class WindmillController : MonoBehaviour
{
	private void Start() {
		// A random starting angle from 0 to 359 degrees keeps several windmills in a scene from
		// turning in step.
		transform.Rotate(Vector3.right, Random.Range(0, 360), Space.Self);
	}

	// Update is called once per frame
	private void Update () {
		// A fresh speed of 10 to 29 degrees per second is drawn every frame, so the rotation
		// jitters slightly and is never a fixed rate.
		transform.Rotate(Vector3.right, Time.deltaTime * Random.Range(10, 30), Space.Self);
	}
}
