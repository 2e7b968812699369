/*
 * Replaces the pointer's A-button behaviour with a stick-driven drag anchored at center. The
 * pointer sits up to 70 pixels from center's screen position in the input direction. A touch
 * begins on the first frame of non-zero input, moves on later frames, and ends when input returns
 * to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core;
using GamepadInput;
using System;

public class MouseGamePadControllerLockMouse : MouseGamePadController {
    public Transform center;
	/// <summary>
	/// True while no touch is in progress; it decides whether non-zero input sends Began or Moved,
	/// and whether zero input owes an Ended.
	/// </summary>
	bool isFirstTouch = true;

	protected override void MouseAction()
    {
		var dpadAxis = GamePad.GetAxis(GamePad.Axis.Dpad,GamePad.Index.Any);
		var leftstickAxis = GamePad.GetAxis(GamePad.Axis.LeftStick, GamePad.Index.Any);
		var valX = Mathf.Clamp(dpadAxis.x + leftstickAxis.x,-1,1);
		var valY = Mathf.Clamp(dpadAxis.y + leftstickAxis.y,-1,1);
		Vector2 mouseInput = new Vector2(valX, valY);

        var position = Camera.main.WorldToScreenPoint(center.position) 
                + new Vector3(mouseInput.x, mouseInput.y, 0)*70;

        GetComponent<RectTransform>().position = position;

		if(!mouseInput.Equals(Vector2.zero))
		{
			if(isFirstTouch)
			{
				isFirstTouch = false;
				SendTouches(new TouchInput[]
				{
					new TouchInput(0, position, TouchPhase.Began)
				});
			}
			else
			{
				SendTouches(new TouchInput[]
				{
					new TouchInput(0, position, TouchPhase.Moved)
				});
				mouseState = MouseStateType.Mouse_Grab;
			}
		}
		else
		{
			if(!isFirstTouch)
			{
				SendTouches(new TouchInput[]
				{
					new TouchInput(0, position, TouchPhase.Ended)
				});
			}

			isFirstTouch = true;
		}
    }
}
