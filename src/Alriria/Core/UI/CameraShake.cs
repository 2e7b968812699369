using UnityEngine;

namespace Alriria.Core.UI {
/// <summary>
/// Shakes this object (a camera) in its own screen plane. Each frame the previous offset is taken
/// back and a new random one up to the current strength is added, so whatever else moves the
/// camera keeps working; the strength falls by decay per second until the shake ends.
/// </summary>
public class CameraShake : MonoBehaviour {
	public float decay = 1f;

	private float strength;
	private Vector3 offset;

	public void Shake(float amount) {
		strength = amount;
	}

	void LateUpdate() {
		transform.position -= offset;
		offset = Vector3.zero;

		if (strength > 0f) {
			offset = (transform.right * Random.Range(-1f, 1f) + transform.up * Random.Range(-1f, 1f)) * strength;
			transform.position += offset;
			strength = Mathf.Max(0f, strength - decay * Time.deltaTime);
		}
	}
}
}
