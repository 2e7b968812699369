/*
 * After each frame, copies local scale x, y and z into the camera's near clip, far clip and field
 * of view.
 */
using UnityEngine;

public class MayaCameraConverter : MonoBehaviour {

    public Camera _camera;

    void LateUpdate() {
        if (!_camera.gameObject.activeSelf) return;
        _camera.nearClipPlane = transform.localScale.x;
        _camera.farClipPlane = transform.localScale.y;
        _camera.fieldOfView = transform.localScale.z;
    }
    

}
