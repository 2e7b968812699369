// Stand-in for the GamepadInput plug-in's GamePad (namespace GamepadInput): reads game pads. Press,
// Release and SetAxis are the pad's part, which this stand-in adds: between frames a run presses or lets
// go of a button, which the next frame answers, and sets a stick or the D-pad, which holds until set
// again. Any pad (Index.Any) reads them.
using System.Collections.Generic;
using UnityEngine;

namespace GamepadInput
{
    public static class GamePad
    {
        public enum Index { Any }

        public enum Button { A, Y, Back, Start }

        public enum Axis { LeftStick, Dpad }

        private static readonly Presses<Button> presses = new Presses<Button>();
        private static readonly Dictionary<Axis, Vector2> axes = new Dictionary<Axis, Vector2>();

        public static void Press(Button button) { presses.Press(button); }

        public static void Release(Button button) { presses.Release(button); }

        public static void SetAxis(Axis axis, Vector2 value) { axes[axis] = value; }

        public static bool GetButtonDown(Button button, Index controlIndex)
        {
            return presses.Down(button);
        }

        public static bool GetButton(Button button, Index controlIndex)
        {
            return presses.Held(button);
        }

        public static bool GetButtonUp(Button button, Index controlIndex)
        {
            return presses.Up(button);
        }

        public static Vector2 GetAxis(Axis axis, Index controlIndex, bool raw = false)
        {
            return axes.GetValueOrDefault(axis);
        }
    }
}
