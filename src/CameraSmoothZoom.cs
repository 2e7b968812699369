using UnityEngine;

/// <summary>
/// Zooms this orthographic camera smoothly: zoom is a magnification of the size the camera starts
/// with, so 2 shows half as much. The size eases toward its target each frame.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraSmoothZoom : MonoBehaviour {
	public float zoom = 1f;
	//how fast the size eases toward its target
	public float smoothing = 5f;

	private Camera zoomCamera;
	private float baseSize;

	void Awake() {
		zoomCamera = GetComponent<Camera>();
		baseSize = zoomCamera.orthographicSize;
	}

	void LateUpdate() {
		float targetSize = baseSize / zoom;
		zoomCamera.orthographicSize = Mathf.Lerp(zoomCamera.orthographicSize, targetSize, smoothing * Time.deltaTime);
	}
}
