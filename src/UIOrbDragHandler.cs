using UnityEngine;
using ASTC.UI;
using Alriria.Core;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Handles hold-to-drag and tap-to-select for one orb button, whether it sits in an inventory slot
/// or in a pet cubator slot. Drag state lives in statics, so only one orb can be dragged or
/// tap-selected across all handlers at a time.
/// </summary>
public class UIOrbDragHandler : MonoBehaviour,
		IDragHandler, IBeginDragHandler, IEndDragHandler
{
	// itembeingdragged is static so that they are only true for one item at a time
	public static GameObject itemBeingDragged;
	RectTransform draggedItmRectTransform;

	public static GameObject originalItem;
	Transform startParent;
	UISlotInventory slotInInventory;

	/// <summary>
	/// Set only by a successful PullItemOut in StartDragging and cleared in OnEndDrag. OnEndDrag
	/// refunds the inventory or destroys the copy only while this is true, so a stray end never
	/// refunds twice.
	/// </summary>
	public bool dragAllowed;
	/// <summary>
	/// The drop target sets this to true before OnEndDrag runs on the source. OnEndDrag reads it to
	/// choose between keeping the item and refunding one, then resets it to false.
	/// </summary>
	public static bool dropSuccesful;

	public OrbItem soOrbItem;
	
	public static GameObject tapSelectedOrb;

	RectTransform thisItemRectTrans;
	Rect itemSpriteRectTrans;
	
	/// <summary>
	/// The hold time in seconds before a drag starts. With a 1.0 hold, a finger that stays still
	/// for more than one second starts the drag, and anything shorter counts as a tap or a scroll.
	/// </summary>
	float holdDurationUntilDragEnabled = 1.0f;
	public float firstHoldTime = 0.0f;
	public float curHoldDuration = 0.0f;
	
	/// <summary>
	/// True only on the clone that follows the finger. It stops the clone from running its own
	/// touch logic and spawning further copies.
	/// </summary>
	bool isADraggedCopy = false;
	bool holdDragPopupSFXPlayed = false;
	
	bool hasGoneOutOfBox = false;

	bool isScrolling = false;
	public ScrollRect theScrollRect;

	void Start(){
		// This expects the orb button four levels below the ScrollRect. If that hierarchy changes,
		// the reference becomes null, and every drag callback then returns early.
		theScrollRect = transform.parent.parent.parent.parent.GetComponent<ScrollRect>();
		
		thisItemRectTrans = GetComponent<RectTransform>();
		itemSpriteRectTrans = transform.FindChild("ItemPic").GetComponent<RectTransform>().rect;
	}

	public void Update() {
		// The dragged clone is moved only through OnDrag on the original, never by its own touch
		// polling.
		if(isADraggedCopy)
			return ;
	
		TouchInput[] touchA = InputManager.shared().Touches;
		if(touchA.Length > 0){
			
			
			// Only the first touch counts. Its end point is converted into this item's local space
			// so the ItemPic rect, which is also local, can test it.
			Vector3 touchPos = thisItemRectTrans.InverseTransformPoint(touchA[0].end);
			
			// if has gone out of box before, can't drag, betcause it will be 
			// too easy to drag by accident while user is trying to scroll
			if(itemSpriteRectTrans.Contains(touchPos) && !hasGoneOutOfBox){
				// first touch
				if(touchA[0].phase == TouchPhase.Began){
					firstHoldTime = Time.time;
				}
				// holding still
				else if(touchA[0].phase == TouchPhase.Stationary){
				
					// Stationary is reported only on frames the finger doesn't move, so any
					// movement freezes the hold timer at its last value.
					curHoldDuration = Time.time - firstHoldTime;
				
					// play holding sfx
					if(!holdDragPopupSFXPlayed && curHoldDuration > holdDurationUntilDragEnabled){
						// Set before StartDragging so the sound and the pull happen once per hold,
						// not on every stationary frame after the threshold.
						holdDragPopupSFXPlayed = true;
						AudioClip clip = Resources.Load<AudioClip>("SFX/UI/SE69_UI_Select_Item&Button");
						if(AudioController.shared() != null){
							AudioController.shared().PlayClipAtPoint(clip,Vector3.zero);
						}
						
						StartDragging();
					}
				}
			}else{
				// Once the finger leaves the picture, holding again stays blocked until it lifts.
				// This keeps a scroll that drifts back over an item from starting a drag.
				hasGoneOutOfBox = true;
			}
		}

		// finger lifted up
		else{
			// Every frame without touches calls OnEndDrag on every handler. That is harmless
			// because OnEndDrag only acts on the inventory when dragAllowed is set.
			hasGoneOutOfBox = false;
			OnEndDrag(null);
		}
	}
	
	void StartDragging(){// this is for tap
		startParent = transform.parent;
			
		// Only items whose grandparent is an inventory slot can be pulled. Orbs already placed in
		// cubator slots have no UISlotInventory there, so they never start a drag.
		slotInInventory = startParent.parent.GetComponent<UISlotInventory>();
		if(slotInInventory)
			dragAllowed = slotInInventory.PullItemOut(1);
		
		if(slotInInventory && dragAllowed){
			// create the dragged copy
			itemBeingDragged = Instantiate(this.gameObject);
			itemBeingDragged.name = this.gameObject.name;
			// destroy the background and frame sprite gameobjects
			Destroy(itemBeingDragged.transform.FindChild("Background").gameObject);
			Destroy(itemBeingDragged.transform.FindChild("Frame").gameObject);
			
			// hide button image
			itemBeingDragged.GetComponent<Image>().color = new Vector4(1f,1f,1f,0f);
			// don't block raycast
			itemBeingDragged.GetComponent<CanvasGroup>().blocksRaycasts = false;
			
			// The drop target reads this to learn the orb's shape and its source inventory slot.
			// It stays non-null only for the duration of a drag.
			originalItem = this.gameObject;
			
			itemBeingDragged.transform.SetParent(GameObject.Find("DraggedItem").transform);
			draggedItmRectTransform = itemBeingDragged.GetComponent<RectTransform>();
			draggedItmRectTransform.localScale = Vector3.one;
			// moved the dragItem a little out of the way because finger 
			// usually covers up the grip boundry
			draggedItmRectTransform.position = this.gameObject.transform.position + 5.0f*(new Vector3(1.0f,1.0f,0.0f));
			
			// the rendering order as according to the Hierarchy doesn't apply to the 
			// parent set above, because it's a different camera gameobject. set new sorting each:
			Canvas canvas = itemBeingDragged.AddComponent<Canvas>();
			canvas.overrideSorting = true;
			canvas.sortingOrder = 10000;
			
			// make the clone a full button again
			itemBeingDragged.transform.FindChild("ItemPic").GetComponent<Image>().color = Vector4.one;
			// bool for the copy object, so that it doesn't do things the original 
			// can, like duplicate itself, and have the geters and seters here work
			itemBeingDragged.GetComponent<UIOrbDragHandler>().isADraggedCopy = true;

			// Cleared here so a successful flag left over from an earlier drop can't skip the
			// refund for this one.
			dropSuccesful = false;
		}
	}
	
	public void OnBeginDrag (PointerEventData eventData)
	{
		if(theScrollRect == null)
			return ;
		
		theScrollRect.OnBeginDrag(eventData);
		
		// Scrolling is always forwarded first, so lists still scroll; drag-specific work only
		// follows after the hold threshold.
		if(curHoldDuration < holdDurationUntilDragEnabled)
			return ;
		
		// Tap-to-assign-to-Pet-Cubator-slot
		if(tapSelectedOrb){
			// The UIOrbSlotPetcubator will take care of de-selecting the orb .. 
			return ;
		}
	}

	public void OnDrag (PointerEventData eventData)
	{
		if(theScrollRect == null)
			return ;
			
		// bug where the inventory slots that aren't touch or draged still tells
		// the scroll rect that the user is dragging .. so this is to make sure
		// only the touched inventory slot can tell it.
		if(itemBeingDragged == null){
			theScrollRect.OnDrag(eventData);
			isScrolling = true;
		}
		
		// Before the hold threshold passes, draggedItmRectTransform is unassigned, so this guard
		// also protects the move below.
		if(curHoldDuration < holdDurationUntilDragEnabled)
			return ;
		
		if(!dragAllowed)
			return ;
		// drag the item
		draggedItmRectTransform.position = draggedItmRectTransform.position + new Vector3(eventData.delta.x, eventData.delta.y, 0f);		
	}
	// EndDrag gets called on OnApplicationFocus(false)
	public void OnEndDrag (PointerEventData eventData)
	{
		if(theScrollRect == null)
			return ;
			
		// just in case"drop"/"OnEnd" gets called before a BeginDrag / 
		// a tap on an inventory slot, so I put it outside the dragAllowed
		if(eventData != null)
			theScrollRect.OnEndDrag(eventData);
	
		isScrolling = false;
		
		curHoldDuration = 0.0f;
		holdDragPopupSFXPlayed = false;
		
		hasGoneOutOfBox = false;
		
		// All the resets above run on every call, even when nothing was pulled out of the
		// inventory.
		if(!dragAllowed)
			return ;
			
		dragAllowed = false;

		// if drop unsuccesful, put back in inventory
		if(!dropSuccesful){
			// make sure ti doesn't null, in case "OnEnd" gets called
			if(slotInInventory != null)
				slotInInventory.IncreaseQuantity(1);
		}
		// The flag is static and shared, so it must be cleared before the next drag starts.
		dropSuccesful = false;
		
		originalItem = null;
		Destroy(itemBeingDragged);
		itemBeingDragged = null;
		// just in case
		tapSelectedOrb = null;
	}
	
	/// <summary>
	/// Wired to the button's onClick. In a cubator slot it toggles the remove button; in an
	/// inventory slot it toggles the tap selection that AssignOrbToHere consumes.
	/// </summary>
	public void RespondToClick(){
		
		if(itemBeingDragged != null)
			return ;
		
		// make sure not in the process of scrolling, tho i think I have another 
		// way for that . .
		if(isScrolling)
			return ;
	
		UIOrbSlotPetcubator orbSlotPetcubatorToLink = transform.parent.parent.GetComponent<UIOrbSlotPetcubator>();
		UISlotInventory invSlotToLink = transform.parent.parent.GetComponent<UISlotInventory>();
			
		// play sfx
		AudioClip clip = Resources.Load<AudioClip>("SFX/UI/SE69_UI_Select_Item&Button");
		if(AudioController.shared() != null){
			AudioController.shared().PlayClipAtPoint(clip,Vector3.zero);
		}
		
		// If it attached to remove button, then toggle the remove button
		if(orbSlotPetcubatorToLink){
			orbSlotPetcubatorToLink.ToggleRemoveButton();
		}
		
		// If attached to inventory slot, then toggle the Orb-
		// selected method so that the pet cubator orb slot will know 
		// what orb to assign
		if(invSlotToLink){
			// don't select if quantity is 0
			if(invSlotToLink.StackedQuantity == 0)
				return ;
		
			GameObject curClickedGameObj = this.gameObject;
			
			// if is no orb set as begin selected, then set this as selected in
			//  the static public listener
			if(tapSelectedOrb == null){
				// Selection is tinted orange; tapping the same orb again clears it, and tapping
				// another orb moves the tint.
				tapSelectedOrb = curClickedGameObj;
			}
			// if there is already a preselected orb by this static public listener
			else{
				// and if said pre-selected orb is not this one, then de-select it by
				// setting the button color back to normal
				tapSelectedOrb.transform.FindChild("Background").GetComponent<Image>().color = Vector4.one;
				tapSelectedOrb.transform.FindChild("ItemPic").GetComponent<Image>().color = Vector4.one;
				tapSelectedOrb.transform.FindChild("Frame").GetComponent<Image>().color = Vector4.one;
				
				if(tapSelectedOrb == curClickedGameObj)
					tapSelectedOrb = null;
				else
					tapSelectedOrb = curClickedGameObj;
			}
			
			// after de-select and re-listening above, if tapSectedOrb is still
			// not null, then change color
			if(tapSelectedOrb != null){
				tapSelectedOrb.transform.FindChild("Background").GetComponent<Image>().color = new Vector4(1.0f, 0.7f, 0.0f,1.0f);
				tapSelectedOrb.transform.FindChild("ItemPic").GetComponent<Image>().color = new Vector4(1.0f, 0.7f, 0.0f,1.0f);
				tapSelectedOrb.transform.FindChild("Frame").GetComponent<Image>().color = new Vector4(1.0f, 0.7f, 0.0f,1.0f);
			}	
		
		}
	}
	
	void OnApplicationFocus(bool focusStatus){
		// a dragged item could get stuck on screen when focus is lost
		// while there is no touch to end the drag
		if(!focusStatus)
			OnEndDrag(null);
	}
}
