using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Alriria.Core;

/// <summary>
/// Potion in the chest: a tap selects it, a hold of more than 1 second starts a drag of a visual
/// copy, and scroll gestures go to the parent ScrollRect.
/// </summary>
public class UIPotionDragHandler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IUITouchHandler
{
	/// <summary>
	/// The static fields allow only one potion drag at a time across all instances.
	/// </summary>
	public static GameObject itemBeingDragged;	// Note: A copy of the item! Not the original
	RectTransform draggedItmRectTransform;
	public static GameObject originalItem;
	Transform startParent;
	UISlotInventory slotInInventory;

	public bool dragAllowed = false;
	public static bool dropSuccesful;

	public PotionItem soPotionItem;
	public static GameObject tapSelectedPotion;

	public UIInventoryManager inventoryMgr;

	RectTransform thisItemRectTrans;
	Rect itemSpriteRectTrans;

	/// <summary>
	/// Hold time in seconds before dragging starts.
	/// </summary>
	float holdDurationUntilDragEnabled = 1;
	public float firstHoldTime;
	public float curHoldDuration;
	bool isADraggedCopy = false;

	bool holdDragPopupSFXPlayed;

	/// <summary>
	/// If the item goes out of the box, disable the possibility to drag this potion item
	/// </summary>
	bool hasGoneOutOfBox = false;

	bool isScrolling = false;

	public ScrollRect theScrollRect;

	void Start () {
		// Expects the ScrollRect four levels up; without it the drag handlers do nothing.
		theScrollRect = transform.parent.parent.parent.parent.GetComponent<ScrollRect>();

		// Just to check the type of this potion logically - size of its sprite, etc..
		thisItemRectTrans = GetComponent<RectTransform>();
		itemSpriteRectTrans = transform.FindChild("ItemPic").GetComponent<RectTransform>().rect;
	}

	/// <summary>
	/// This script goes into Chest Inventory, and this is its behaviour on drag
	/// </summary>
	public void Update()
	{
        // The floating copy has this script as well and must not start drags of its own.
        if (isADraggedCopy) {
			// If the potion item is a copy being dragged, we don't want to run thought anything below
			return;
		}

		TouchInput[] touchInput = InputManager.shared().Touches;
		if (touchInput.Length > 0)
		{
			// Then since it's within the border of the UIPotionSlot, no need to indicate index 4 on screenspace
			Vector3 halfDistancedInputPos = thisItemRectTrans.InverseTransformPoint(touchInput[0].end);

			// The touch point is turned into item-local space so it can be tested against the
			// sprite's rect.
			if (itemSpriteRectTrans.Contains(halfDistancedInputPos) && !hasGoneOutOfBox)
			{
				if (touchInput[0].phase == TouchPhase.Began)
				{
					firstHoldTime = Time.time;
				}
				if (touchInput[0].phase == TouchPhase.Stationary)
				{
					curHoldDuration = Time.time - firstHoldTime;

					// The flag makes the drag start once per hold, not on every frame after the
					// threshold.
					if (!holdDragPopupSFXPlayed && curHoldDuration > holdDurationUntilDragEnabled)
					{
						holdDragPopupSFXPlayed = true;
						AudioClip se = Resources.Load<AudioClip>("SFX/UI/SE69_UI_Select_Item&Button");
						if (AudioController.shared())
						{
							AudioController.shared().PlayClipAtPoint(se, Vector3.zero);
						}

						StartDragging();
					}
				}
			}
			else
			{
				hasGoneOutOfBox = true;
			}
		}
		else
		{
			hasGoneOutOfBox = false;
			// With no touches, any drag still open is ended; OnEndDrag returns early if none was
			// started.
			OnEndDrag(null);
		}
	}

	void StartDragging()
	{
		startParent = transform.parent;
		slotInInventory = startParent.parent.GetComponent<UISlotInventory>();
		if (slotInInventory)
		{
			// One unit is taken from the stack right away and given back in OnEndDrag if the drop
			// fails; an empty stack blocks the drag.
			dragAllowed = slotInInventory.PullItemOut(1);
			if (dragAllowed)
			{
				// Replicate just the image of the dragged thing, without any scripts or links to any UI box.
				itemBeingDragged = Instantiate(gameObject) as GameObject;	// This means we're duplicating the item
				itemBeingDragged.name = gameObject.name;
				Destroy(itemBeingDragged.transform.FindChild("Background").gameObject);
				Destroy(itemBeingDragged.transform.FindChild("Frame").gameObject);
				itemBeingDragged.GetComponent<Image>().color = new Vector4(1, 1, 1, 0);
				// The copy must not block raycasts, or drop targets under the finger would not
				// receive OnDrop.
				itemBeingDragged.GetComponent<CanvasGroup>().blocksRaycasts = false;
				originalItem = gameObject;
				itemBeingDragged.transform.SetParent(GameObject.Find("DraggedItem").transform);
				draggedItmRectTransform = itemBeingDragged.GetComponent<RectTransform>();
				draggedItmRectTransform.localScale = Vector3.one;
				draggedItmRectTransform.position = gameObject.transform.position + 5 * new Vector3(1,1,0);	// Offset to lower so the item would not be covered with user's finger

				Canvas itemCanvas = itemBeingDragged.AddComponent<Canvas>();
				itemCanvas.overrideSorting = true;
				itemCanvas.sortingOrder = 10000;	// To make sure no item is covering the dragged potion

				itemBeingDragged.transform.FindChild("ItemPic").GetComponent<Image>().color = Vector4.one;

				itemBeingDragged.GetComponent<UIPotionDragHandler>().isADraggedCopy = true;	// This is the most critical script to toggle! It will bypass unnecessary checks in Update()

				// Reset so only a drop target in this drag can mark it as successful.
				dropSuccesful = false;
			}
			else
			{
				// Do not allow to drag this as the original slot is already empty
			}
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (theScrollRect == null)
		{
            return;
		}

		// Delegate the drag to the scrollview
		theScrollRect.OnBeginDrag(eventData);

		if (curHoldDuration < holdDurationUntilDragEnabled)
		{
			return;	// Don't allow to drag! Still should be able to select thoug.
		}

		if (tapSelectedPotion)
		{
			return;	// The user has already select another potion item to be placed in potion equipped slot.. don't drag
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (theScrollRect == null)
		{
			return;
		}

		if (itemBeingDragged == null)
		{
			// Until a copy exists, movement scrolls the list and marks a scroll so the tap is
			// ignored on release.
			theScrollRect.OnDrag(eventData);
            isScrolling = true;
		}

        if (curHoldDuration < holdDurationUntilDragEnabled)
		{
			return;	// Don't allow to drag! Still should be able to select though.
		}
        
		if (!dragAllowed)
		{
			return;
		}

		// The copy moves by the pointer delta and keeps the offset set when dragging began.
		draggedItmRectTransform.position += new Vector3(eventData.delta.x, eventData.delta.y, 0);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (theScrollRect == null)
		{
			return;
		}

		// Null means a call from Update or a focus loss, which has no event to pass on.
		if (eventData != null)
		{
			theScrollRect.OnEndDrag(eventData);	
		}
        isScrolling = false;
		curHoldDuration = 0;
		holdDragPopupSFXPlayed = false;
		hasGoneOutOfBox = false;
		// The hold state is reset above even when no drag happened, so the next press starts
		// fresh.
		if (!dragAllowed)
		{
			return;
		}
		dragAllowed = false;

		if (!dropSuccesful)
		{	// This means no onPointerEnter event happened (i.e. not yet dragged to another slot successfully)
			if (slotInInventory != null)
			{
				// Puts back the unit taken in StartDragging.
				slotInInventory.IncreaseQuantity(1);
			}
		}
		else
		{
			// Do nothing - the OnDrop will proceed to actually move the item and record the movement
		}

		dropSuccesful = false;
		originalItem = null;
		Destroy(itemBeingDragged);	// This is the duplicated image - so it destroys the duplicate and not the original item
		itemBeingDragged = null;
		// Ending a drag also clears any tap selection.
		tapSelectedPotion = null;
	}


	/////////////////////////////////////////////////////
	//////// IUITouchHandler implementations ////////////
	/////////////////////////////////////////////////////
	public void SetSO(BaseObject pSOItem)
	{
		soPotionItem = pSOItem as PotionItem;
	}

	public BaseObject GetSO()
	{
		return soPotionItem;
	}

	public void SetUIManager(IUIManager uiManager)
	{
		inventoryMgr = uiManager as UIInventoryManager;
	}

	public IUIManager GetUIManager()
	{
		return inventoryMgr;
	}

	public void RespondToClick()
	{
		// Clicks that end a drag or a scroll are ignored.
		if (itemBeingDragged)
		{
			return;
		}

        if (isScrolling) {
            return;
        }

		UIPotionSlotEquipped equippedPotionSlot = transform.parent.parent.GetComponent<UIPotionSlotEquipped>();
		UISlotInventory inventorySlot = transform.parent.parent.GetComponent<UISlotInventory>();

		AudioClip se = Resources.Load<AudioClip>("SFX/UI/SE69_UI_Select_Item&Button");
		if (AudioController.shared())
		{
			AudioController.shared().PlayClipAtPoint(se, Vector3.zero);
		}
		inventoryMgr.ShowItemInfoOnRightPanel(this, soPotionItem);
		// Use and sell buttons are hidden first, then shown again depending on where the potion
		// sits.
		inventoryMgr.ShowPotionUseButton(false, -1);
			inventoryMgr.ShowSellButton(false, null);
		if (equippedPotionSlot)
		{
			// Activate Potion Name though?
			inventoryMgr.ShowPotionsName();
			equippedPotionSlot.ToggleRemoveButton();

			inventoryMgr.ShowSellButton(false, soPotionItem);
			inventoryMgr.ShowPotionUseButton(true, equippedPotionSlot.slotIndex);
		}
		if (inventorySlot)
		{
			// Tapping an emptied stack clears the info panel and selects nothing.
			if (inventorySlot.StackedQuantity == 0)
			{
				inventoryMgr.ShowItemInfoOnRightPanel(null, null);
				return;
			}

			GameObject tmpGameObj = gameObject;	// Takes the reference kinda thing?

			if (tapSelectedPotion == null)
			{
				tapSelectedPotion = tmpGameObj;
			}
			else
			{
				tapSelectedPotion.transform.FindChild("Background").GetComponent<Image>().color = new Vector4(1, 1, 1, 1);
				tapSelectedPotion.transform.FindChild("ItemPic").GetComponent<Image>().color = new Vector4(1, 1, 1, 1);
				tapSelectedPotion.transform.FindChild("Frame").GetComponent<Image>().color = new Vector4(1, 1, 1, 1);
				// Tapping the selected potion again deselects it; tapping another moves the orange
				// highlight to it.
				if (tapSelectedPotion == tmpGameObj)
				{
					tapSelectedPotion = null;	// You tapped on the item that was supposed to be selected. This means you want to unselect it
				}
				else
				{
					tapSelectedPotion = tmpGameObj;
				}
			}

			PotionItem hSOItem = null;
			if (tapSelectedPotion != null)
			{
				tapSelectedPotion.transform.FindChild("Background").GetComponent<Image>().color = new Vector4(1, 0.7f, 0, 1);
				tapSelectedPotion.transform.FindChild("ItemPic").GetComponent<Image>().color = new Vector4(1, 0.7f, 0, 1);
				tapSelectedPotion.transform.FindChild("Frame").GetComponent<Image>().color = new Vector4(1, 0.7f, 0, 1);
				UIPotionDragHandler curPotionDragHandler = tapSelectedPotion.GetComponent<UIPotionDragHandler>();
				hSOItem = curPotionDragHandler.soPotionItem;
			}
			// Then, we will prepare highlighting to the slots that have room for new added equipped potion item
			inventoryMgr.HighlightAvailablePotionSpot(hSOItem);

			inventoryMgr.ShowSellButton(true, soPotionItem);
		}
	}

	void OnApplicationFocus (bool focusStatus)
	{
		if (focusStatus == false) {	// App loses focus - so it should activate OnEndDrag() coz obviously the user has stopped dragging and it's an automatic drop by inadvertance
			// Losing focus ends the drag, so the taken unit is put back instead of lost.
			OnEndDrag(null);
		}
	}

}
