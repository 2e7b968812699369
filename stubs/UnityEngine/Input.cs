// Stand-in for the Unity engine's Input, KeyCode, Touch and TouchPhase. Press, Release and SetAxis are
// the keyboard's part, which this stand-in adds as Engine.RunFrame is the engine's: between frames a run
// presses or lets go of a key (by its KeyCode name) or a button (by its input name), which the next
// frame answers, and sets an axis, which holds until set again. No mouse or touch screen is attached:
// there are no touches and the mouse stays at the origin.
using System;
using System.Collections.Generic;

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

    /// <summary>The frame in which each key or button of a device was last pressed and let go.</summary>
    internal class Presses<T>
    {
        private readonly Dictionary<T, int> down = new Dictionary<T, int>(), up = new Dictionary<T, int>();

        internal void Press(T name) { down[name] = Engine.frame + 1; }
        internal void Release(T name) { up[name] = Engine.frame + 1; }
        internal bool Down(T name) { return down.GetValueOrDefault(name, -1) == Engine.frame; }
        internal bool Up(T name) { return up.GetValueOrDefault(name, -1) == Engine.frame; }
        internal bool Held(T name) { return down.GetValueOrDefault(name, -1) > up.GetValueOrDefault(name, -1); }
    }

    public static class Input
    {
        private static readonly Presses<string> presses = new Presses<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void Press(string name) { presses.Press(name); }

        public static void Release(string name) { presses.Release(name); }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        public static bool GetKeyUp(KeyCode key) { return presses.Up(key.ToString()); }

        public static bool GetButtonDown(string buttonName) { return presses.Down(buttonName); }

        public static float GetAxisRaw(string axisName) { return axes.GetValueOrDefault(axisName); }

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
