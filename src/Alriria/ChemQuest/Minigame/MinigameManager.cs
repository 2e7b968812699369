/*
 * Routes touch input to one grabbed TouchableObject at a time. On Began it looks for an object
 * under the touch, trying 2D physics first and then a 3D ray along the camera's forward axis, both
 * limited to interactiveLayer. An enabled hit gets startTouched and its GameObject is added to the
 * input manager's receivers. On Ended the object is removed from the receivers and gets
 * endTouched.
 */
using UnityEngine;

using Alriria.Core;

namespace Alriria.ChemQuest.Minigame
{
    public class MinigameManager : SingletonMonoBehaviour<MinigameManager>, IInputManagerDelegate
    {
        public LayerMask interactiveLayer;

        private InputManager inputManager;
        private TouchableObject touchedObject;

        void Awake() {
            this.inputManager = SingletonMonoBehaviour<InputManager>.shared();
        }

        public void touchStateChanged (TouchInput[] touches) {
            var firstTouch = touches[0];
            var ray = Camera.main.ScreenPointToRay(firstTouch.end);

            switch (firstTouch.phase) {
                case TouchPhase.Began:
                    // A new touch is ignored while an object is still held.
                    if (!this.touchedObject) {
                        this.beginTouchObject(ray.origin);
                    }
                    break;
                case TouchPhase.Moved:
                case TouchPhase.Stationary:
                    break;
                case TouchPhase.Ended:
                    this.endTouchObject();
                    break;
            }
        }

        bool beginTouchObject (Vector2 tp) {
            // A zero direction turns the 2D raycast into a point test at the touch position.
            var hit2d = Physics2D.Raycast(tp, Vector2.zero, 100, this.interactiveLayer);
            var point = Vector3.zero;

            if (hit2d) {
                this.touchedObject = hit2d.collider.gameObject.GetComponent<TouchableObject>();
                point = hit2d.point;
            } else {
                var mainCameraPosition = Camera.main.transform.position;
                // The 3D fallback starts at the camera's depth at the touch's x and y, and casts
                // up to 100 units along the camera's forward axis.
                var rayStart = new Vector3(tp.x, tp.y, mainCameraPosition.z);

                RaycastHit hit;
                if (Physics.Raycast(rayStart, Camera.main.transform.forward, out hit, 100, this.interactiveLayer)) {
                    this.touchedObject = hit.collider.gameObject.GetComponent<TouchableObject>();
                    point = hit.point;
                }
            }

            if (this.touchedObject) {
                // Disabled touchables are dropped and never receive startTouched.
                if (this.touchedObject && this.touchedObject.enabled) {
                    this.touchedObject.startTouched(point);

                    this.inputManager.receivers.Add(this.touchedObject.gameObject);
                } else {
                    this.touchedObject = null;
                }
            }

            // Returns whether an object is now held.
            return this.touchedObject != null;
        }

        bool endTouchObject () {
            if (this.touchedObject) {
                // The object leaves the receivers before endTouched runs, and the reference is
                // cleared afterwards so the next Began can grab again.
                this.inputManager.receivers.Remove(this.touchedObject.gameObject);
                this.touchedObject.endTouched();
                this.touchedObject = null;

                return true;
            }

            return false;
        }
    }
}
