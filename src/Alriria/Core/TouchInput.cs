using UnityEngine;

namespace Alriria.Core {
    /// <summary>
    /// One touch as the InputManager hands it to its receivers: the finger, where it is now (in
    /// screen pixels) and its phase.
    /// </summary>
    public class TouchInput {
        public int fingerId { get; private set; }
        public Vector3 end { get; private set; }
        public TouchPhase phase { get; private set; }

        public TouchInput(int fingerId, Vector3 end, TouchPhase phase) {
            this.fingerId = fingerId;
            this.end = end;
            this.phase = phase;
        }

        public TouchInput(int fingerId, Vector2 end, TouchPhase phase) : this(fingerId, (Vector3)end, phase) {
        }
    }
}
