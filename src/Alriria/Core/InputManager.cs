using System.Collections.Generic;
using UnityEngine;

namespace Alriria.Core {
    /// <summary>
    /// Turns the engine's touches, or the mouse where there are none, into TouchInput arrays and
    /// sends them to every IInputManagerDelegate component on the receiver objects, once per frame
    /// while touch is enabled.
    /// </summary>
    public class InputManager : SingletonMonoBehaviour<InputManager> {
        public List<GameObject> receivers = new List<GameObject>();

        public bool isOnConsole;
        public bool isForceTouchOnce;

        public bool touchEnabled { get; private set; }

        public TouchInput[] Touches { get; private set; }

        void Awake() {
            touchEnabled = true;
            Touches = new TouchInput[0];
        }

        public void enableTouch() {
            touchEnabled = true;
        }

        public void disableTouch() {
            touchEnabled = false;
        }

        void Update() {
            if (!touchEnabled) {
                return;
            }

            var touches = new List<TouchInput>();
            for (int i = 0; i < Input.touchCount; i++) {
                Touch touch = Input.GetTouch(i);
                touches.Add(new TouchInput(touch.fingerId, touch.position, touch.phase));
            }
            if (touches.Count == 0) {
                if (Input.GetMouseButtonDown(0)) {
                    touches.Add(new TouchInput(0, Input.mousePosition, TouchPhase.Began));
                } else if (Input.GetMouseButtonUp(0)) {
                    touches.Add(new TouchInput(0, Input.mousePosition, TouchPhase.Ended));
                } else if (Input.GetMouseButton(0)) {
                    touches.Add(new TouchInput(0, Input.mousePosition, TouchPhase.Moved));
                }
            }

            Touches = touches.ToArray();
            if (Touches.Length > 0) {
                SendTouches(Touches);
            }
        }

        public void SendTouches(TouchInput[] touches) {
            // A copy is used so receivers can register or unregister while touches are delivered.
            foreach (GameObject receiver in receivers.ToArray()) {
                if (receiver == null) {
                    continue;
                }
                foreach (var component in receiver.GetComponents<MonoBehaviour>()) {
                    if (component is IInputManagerDelegate && component.enabled) {
                        (component as IInputManagerDelegate).touchStateChanged(touches);
                    }
                }
            }
        }
    }
}
