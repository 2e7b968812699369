/*
 * Turns gamepad input into world actions for the player object each frame, once Start has enabled
 * it. Update first runs the window-closing check, then the A, Back, Y and Start actions, then
 * left-stick movement. The first two steps both react to Back and Y, so one press reaches the
 * window-closing check and the menu-bar toggle in the same frame, with closing running first.
 * Interaction and movement both cast rays from two units above the player: forward against the
 * NonCharacter layer, or tilted down against Ground.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using GamepadInput;
using Alriria.Core;

public class CharacterGamepadController : SingletonMonoBehaviour<CharacterGamepadController>
{
    public GameObject menu;	
	public float moveSpeed;
    public GameObject player;
	/// <summary>
	/// Stays false until Start, so Update ignores input before then; other code can clear it to
	/// suspend all gamepad handling.
	/// </summary>
	public bool isAccessible = false;
	// Use this for initialization
	void Start () 
	{
		isAccessible= true;
	}

	void Update ()
	{
		if (!isAccessible)
			return;
		MenuActionInput();
		AdventureActionInput();
		Vector2 stick = GamePad.GetAxis(GamePad.Axis.LeftStick, GamePad.Index.Any);
		MovementInput(new Vector3(stick.x, 0, stick.y));
	}

	void MenuActionInput()
	{
		
		if(GamePad.GetButtonDown(GamePad.Button.Back, GamePad.Index.Any)
	    	|| Input.GetButtonDown("Cancel")
	    || GamePad.GetButtonDown(GamePad.Button.Y, GamePad.Index.Any))
		{
			if(HUDMenuContoller.shared() != null
				&& (HUDMenuContoller.shared().AnyWindowOpened(null)))
				{
					HUDMenuContoller.shared().CloseAllOpenedWindow();
				}
		}
	}

	void AdventureActionInput()
	{
		var position = player.transform.position + new Vector3(0,2,0);
		RaycastHit raycastHit;

		if(GamePad.GetButtonDown(GamePad.Button.A, GamePad.Index.Any)
			&& Physics.Raycast(position, player.transform.forward, out raycastHit, 1000f, LayerMask.GetMask("NonCharacter"))
			)
		{

			// Clears any previous target before the hit is tested, so pressing A at anything that
			// is not a TreasureBox or NPC leaves the player with no target.
			player.GetComponent<MoonBeingController>().tapTargetObject = null;
			if(raycastHit.collider.gameObject.tag == "TreasureBox" ||
				raycastHit.collider.gameObject.tag == "NPC")
			{
				if(HUDMenuContoller.shared() != null && HUDMenuContoller.shared().MenuBarHandler.GetComponent<Animator>().GetBool("isOpen"))
				{
					menu.GetComponent<MenuBarHandler>().TRIGGER();
				}
				player.GetComponent<MoonBeingController>().tapTargetObject = raycastHit.collider.gameObject;
			}
		}

		if(GamePad.GetButtonDown(GamePad.Button.Back, GamePad.Index.Any)
	    || GamePad.GetButtonDown(GamePad.Button.Y, GamePad.Index.Any))
		{
			if(!HUDMenuContoller.shared().AnyWindowOpenedExceptMenuBar())
			{
				menu.SetActive(true);
				menu.GetComponent<MenuBarHandler>().TRIGGER();
			}
			else if(InputManager.shared().isOnConsole)
			{
				EventSystem.current.SetSelectedGameObject(EventSystem.current.lastSelectedGameObject);
			}
		}

		if(GamePad.GetButtonDown(GamePad.Button.Start, GamePad.Index.Any))
		{
			MinimapManager.shared().MiniMapOnClick();
		}
	}

	void MovementInput(Vector3 Direction)
	{
		if(!Direction.Equals(Vector3.zero))
		{
			if(InputManager.shared().isOnConsole)
			{
				EventSystem.current.SetSelectedGameObject(null);	
			}
			var position = player.transform.position + new Vector3(0,2,0);
			// Stick x and y become x and z, then two units come off the height so the ray tilts
			// toward the ground: full right (1,0) gives direction (1,-2,0) from a point two units
			// above the player.
			var directionVector = Direction - new Vector3(0,2,0);
			RaycastHit raycastHit;
			if(Physics.Raycast(position, directionVector, out raycastHit, 1000f, LayerMask.GetMask("Ground")))
			{
				player.GetComponent<MovementController>().MoveTo(raycastHit.point, false);
			}
		}
	}
}
