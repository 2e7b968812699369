// Stand-in for the Unity engine's Input, KeyCode and TouchPhase: no keyboard, pad or touch screen
// is attached, so no button or key is ever pressed and every axis rests at 0.
namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) { return false; }

        public static bool GetButtonDown(string buttonName) { return false; }

        public static float GetAxisRaw(string axisName) { return 0f; }
    }
}
