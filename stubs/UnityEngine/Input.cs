// Stand-in for the Unity engine's Input, KeyCode, Touch and TouchPhase: no keyboard, pad, mouse or
// touch screen is attached, so no button or key is ever pressed, every axis rests at 0, there are
// no touches and the mouse stays at the origin.
using System;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) { return false; }

        public static bool GetButtonDown(string buttonName) { return false; }

        public static float GetAxisRaw(string axisName) { return 0f; }

        public static int touchCount { get { return 0; } }

        /// <summary>There are no touches, so every index is out of range.</summary>
        public static Touch GetTouch(int index)
        {
            throw new ArgumentOutOfRangeException("index", "Index out of bounds: no touch is present.");
        }

        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static bool GetMouseButton(int button) { return false; }

        public static bool GetMouseButtonDown(int button) { return false; }

        public static bool GetMouseButtonUp(int button) { return false; }
    }
}
