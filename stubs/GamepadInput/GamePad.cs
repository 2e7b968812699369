// Stand-in for the GamepadInput plug-in's GamePad (namespace GamepadInput): reads game pads. No pad is
// attached here, so no button is ever pressed and every axis rests at zero.
using UnityEngine;

namespace GamepadInput
{
    public static class GamePad
    {
        public enum Index { Any }

        public enum Button { A, Y, Back, Start }

        public enum Axis { LeftStick, Dpad }

        public static bool GetButtonDown(Button button, Index controlIndex)
        {
            return false;
        }

        public static bool GetButton(Button button, Index controlIndex)
        {
            return false;
        }

        public static bool GetButtonUp(Button button, Index controlIndex)
        {
            return false;
        }

        public static Vector2 GetAxis(Axis axis, Index controlIndex, bool raw = false)
        {
            return Vector2.zero;
        }
    }
}
