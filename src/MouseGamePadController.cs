/*
 * Drives an on-screen pointer image from the gamepad so controller input can act like touch. Each
 * frame, the combined D-pad and left-stick input decides whether the pointer is shown and how fast
 * it moves. While it is shown, the pointer is moved and kept on screen, and the A button becomes
 * touch Began, Moved and Ended events sent to every registered input receiver. The sprite then
 * follows mouseState. Subclasses change how input is read or what A does through the virtual
 * MouseInput and MouseAction.
 */
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core;
using GamepadInput;
using System;

[RequireComponent(typeof(Image))]
public class MouseGamePadController : MonoBehaviour {

	public Sprite normalPointer;
	public Sprite freePointer;
	public Sprite grabPointer;

	public Image mouseObject;

	public bool isMouseAccessible = false;

	protected float mouseTimer = 0f;
	public float hideMouseTime = 5f;
	public float mouseInitSpeed = 20f;
	public float mouseMaxSpeed = 50f;
	protected float mouseSpeed = 0f;

	public MouseStateType mouseState = MouseStateType.Mouse_Point;

	protected Rect cameraRect;

	void Awake()
	{
		mouseObject = GetComponent<Image>();
		mouseState = MouseStateType.Mouse_Point;
		mouseSpeed = mouseInitSpeed;
	}

	// Update is called once per frame
	void Update () 
	{
		MouseAccessibility(MouseInput());
		MouseUpdate(MouseInput());
	}

	protected virtual Vector2 MouseInput()
	{
		var dpadAxis = GamePad.GetAxis(GamePad.Axis.Dpad,GamePad.Index.Any);
		var leftstickAxis = GamePad.GetAxis(GamePad.Axis.LeftStick, GamePad.Index.Any);
		// D-pad and stick are summed and each axis is clamped to [-1,1], so pressing both in the
		// same direction gives no extra speed.
		var valX = Mathf.Clamp(dpadAxis.x + leftstickAxis.x,-1,1);
		var valY = Mathf.Clamp(dpadAxis.y + leftstickAxis.y,-1,1);
		Vector2 mouseInput = new Vector2(valX, valY);

		return mouseInput;
	}

	protected void MouseAccessibility(Vector2 mouseMovement)
	{
		// The pointer counts as idle only when there is no movement and A was not pressed this
		// frame. After hideMouseTime idle seconds (5 by default) it is hidden, and speed drops
		// back to the initial value.
		if(mouseMovement.Equals(Vector2.zero)
		&& !GamePad.GetButtonDown(GamePad.Button.A, GamePad.Index.Any))
		{
			mouseTimer += Time.deltaTime;
			if(mouseTimer >= hideMouseTime)
			{
				isMouseAccessible = false;	
			}
			mouseSpeed = mouseInitSpeed;
		}
		else
		{
			isMouseAccessible = true;
			mouseTimer = 0f;
			// Each active frame adds a hundredth of the maximum: with defaults that is 0.5 per
			// frame, so speed climbs from 20 to the cap of 50 in 60 frames.
			mouseSpeed += mouseMaxSpeed/100f;
			mouseSpeed = Mathf.Clamp(mouseSpeed, mouseInitSpeed, mouseMaxSpeed);
		}

		mouseObject.enabled = isMouseAccessible;
	}

	protected void MouseUpdate(Vector2 mouseMovement)
	{

		if(isMouseAccessible)
		{
			MouseMove(mouseMovement);
			MouseAction();	
		}

		switch(mouseState)
		{
			case MouseStateType.Mouse_Point:
				mouseObject.sprite = normalPointer;
				break;
			case MouseStateType.Mouse_Grab:
				mouseObject.sprite = grabPointer;
				break;
			case MouseStateType.Mouse_Free:
				mouseObject.sprite = freePointer;
				break;
		}
		
	}

	protected virtual void MouseAction()
    {
		var position = GetComponent<RectTransform>().position;
		// Touches are reported a quarter of the image's width to the right and a quarter of its
		// height below its position, not at the position itself.
		position += new Vector3(GetComponent<RectTransform>().rect.width/4
					,-GetComponent<RectTransform>().rect.height/4
					,0);
		if(GamePad.GetButtonDown(GamePad.Button.A, GamePad.Index.Any))
		{
			SendTouches(new TouchInput[]
			{
				new TouchInput(0, position, TouchPhase.Began)
			});
			mouseState = MouseStateType.Mouse_Grab;
		}
		if(GamePad.GetButtonUp(GamePad.Button.A, GamePad.Index.Any))
		{
			SendTouches(new TouchInput[]
			{
				new TouchInput(0, position, TouchPhase.Ended)
			});
			mouseState = MouseStateType.Mouse_Point;
		}

		if(GamePad.GetButton(GamePad.Button.A, GamePad.Index.Any))
		{
			SendTouches(new TouchInput[]
			{
				new TouchInput(0, position, TouchPhase.Moved)
			});
			mouseState = MouseStateType.Mouse_Grab;
		}
    }

	protected void SendTouches(TouchInput[] touches)
	{
        // Iterates a copy of the receiver list, so receivers can register or unregister during a
        // callback without disturbing this loop; only enabled components implementing
        // IInputManagerDelegate are called.
        GameObject[] receiversCopy = InputManager.shared().receivers.ToArray();

		foreach(GameObject receiver in receiversCopy)
        {
			var components = receiver.GetComponents<MonoBehaviour>();
			foreach(var component in components)
			{
				if(component is IInputManagerDelegate && component.enabled)
				{
					IInputManagerDelegate delegateInstance = component as IInputManagerDelegate;
					delegateInstance.touchStateChanged (touches);
				}
			}
        }
	}

	protected void MouseMove(Vector3 mouseMovement)
	{
        // The step is input × deltaTime × speed × 10 in screen units: full right at 60 fps and
        // speed 20 moves about 3.3. Converting to viewport space and clamping each axis to 0..1
        // keeps the pointer on screen.
        Vector3 mouseVector = GetComponent<RectTransform>().position + new Vector3(mouseMovement.x,mouseMovement.y,0)*
		Time.deltaTime*mouseSpeed*10;
		GetComponent<RectTransform>().position = mouseVector;
        Vector3 position = Camera.main.ScreenToViewportPoint(GetComponent<RectTransform>().position);
        position.x =  Mathf.Clamp01(position.x);
        position.y =  Mathf.Clamp01(position.y);
        GetComponent<RectTransform>().position = Camera.main.ViewportToScreenPoint(position);
	}

} // MouseGamePadController
