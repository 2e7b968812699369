using UnityEngine;
using ASTC.UI;
using Alriria.Core;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Pet card counterpart of UIOrbDragHandler, with the same hold-to-drag and tap-select flow and its
/// own separate statics, so an orb drag and a card drag never share state.
/// </summary>
public class UIPetCardDragHandler : MonoBehaviour,
		IDragHandler, IBeginDragHandler, IEndDragHandler
{
	// itembeingdragged is static so that they are only true for one item at a time
	public static GameObject itemBeingDragged;
	RectTransform draggedItmRectTransform;

	public static GameObject originalItem;
	Transform startParent;
	UISlotInventory slotInInventory;

	public bool dragAllowed;
	public static bool dropSuccesful;

	public CardItem soCardItem;
	
	public static GameObject tapSelectedPetCard;

	RectTransform thisItemRectTrans;
	Rect itemSpriteRectTrans;
	
	/// <summary>
	/// The hold time in seconds before a drag starts. With a 1.0 hold, a finger that stays still
	/// for more than one second starts the drag.
	/// </summary>
	float holdDurationUntilDragEnabled = 1.0f;
	public float firstHoldTime = 0.0f;
	public float curHoldDuration = 0.0f;
	
	/// <summary>
	/// True only on the clone that follows the finger. It stops the clone from polling touches and
	/// copying itself.
	/// </summary>
	bool isADraggedCopy = false;
	bool holdDragPopupSFXPlayed = false;
	
	bool hasGoneOutOfBox = false;

	bool isScrolling = false;
	public ScrollRect theScrollRect;

	void Start(){
		// This expects the card button four levels below the ScrollRect. If it is missing, every
		// drag callback returns early.
		theScrollRect = transform.parent.parent.parent.parent.GetComponent<ScrollRect>();
		
		thisItemRectTrans = GetComponent<RectTransform>();
		itemSpriteRectTrans = transform.FindChild("ItemPic").GetComponent<RectTransform>().rect;
	}

	public void Update() {
		if(isADraggedCopy)
			return ;
	
		TouchInput[] touchA = InputManager.shared().Touches;
		if(touchA.Length > 0){
			
			
			// Only the first touch is tested, in this item's local space, against the local
			// ItemPic rect.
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
				
					// Stationary is reported only on still frames, so moving freezes the timer
					// rather than resetting it.
					curHoldDuration = Time.time - firstHoldTime;
				
					// play holding sfx
					if(!holdDragPopupSFXPlayed && curHoldDuration > holdDurationUntilDragEnabled){
						// Set before StartDragging so the pull from the inventory happens once per
						// hold.
						holdDragPopupSFXPlayed = true;
						AudioClip clip = Resources.Load<AudioClip>("SFX/UI/SE69_UI_Select_Item&Button");
						if(AudioController.shared() != null){
							AudioController.shared().PlayClipAtPoint(clip,Vector3.zero);
						}
						
						StartDragging();
					}
				}
			}else{
				// Leaving the picture blocks dragging until the finger lifts, so a scroll can't
				// turn into a drag.
				hasGoneOutOfBox = true;
			}
		}

		// finger lifted up
		else{
			hasGoneOutOfBox = false;
			// Runs on every handler on every frame without touches; it only changes inventory
			// state when dragAllowed is set.
			OnEndDrag(null);
		}
	}
	
	void StartDragging(){// this is for tap
		startParent = transform.parent;
			
		// Only items under an inventory slot can be pulled; a card placed elsewhere has no
		// UISlotInventory there and never starts a drag.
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
			itemBeingDragged.GetComponent<UIPetCardDragHandler>().isADraggedCopy = true;

			// Cleared so a leftover success from an earlier drop can't skip this drag's refund.
			dropSuccesful = false;
		}
	}
	
	public void OnBeginDrag (PointerEventData eventData)
	{
		if(theScrollRect == null)
			return ;
		
		theScrollRect.OnBeginDrag(eventData);
		
		if(curHoldDuration < holdDurationUntilDragEnabled)
			return ;
		
		// Tap-to-assign-to-Pet-Cubator-slot
		if(tapSelectedPetCard){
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
		
		// Before the threshold, draggedItmRectTransform is unassigned; this guard also protects
		// the move below.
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
		
		// Only a drag that actually pulled an item refunds it or destroys the clone.
		if(!dragAllowed)
			return ;
			
		dragAllowed = false;

		// if drop unsuccesful, put back in inventory
		if(!dropSuccesful){
			// make sure ti doesn't null, in case "OnEnd" gets called
			if(slotInInventory != null)
				slotInInventory.IncreaseQuantity(1);
		}
		// The flag is static and shared, so it is cleared before the next drag.
		dropSuccesful = false;
		
		originalItem = null;
		Destroy(itemBeingDragged);
		itemBeingDragged = null;
		// just in case
		tapSelectedPetCard = null;
	}
	
	/// <summary>
	/// In a UIPetCardInPetcubator it toggles the remove button; in an inventory slot it toggles the
	/// orange tap selection, and does nothing on an empty stack.
	/// </summary>
	public void RespondToClick(){
		
		if(itemBeingDragged != null)
			return ;
		
		// make sure not in the process of scrolling, tho i think I have another 
		// way for that . .
		if(isScrolling)
			return ;
	
		UIPetCardInPetcubator petCardPetcubatorToLink = transform.parent.parent.GetComponent<UIPetCardInPetcubator>();
		UISlotInventory invSlotToLink = transform.parent.parent.GetComponent<UISlotInventory>();
			
		// play sfx
		AudioClip clip = Resources.Load<AudioClip>("SFX/UI/SE69_UI_Select_Item&Button");
		if(AudioController.shared() != null){
			AudioController.shared().PlayClipAtPoint(clip,Vector3.zero);
		}
		
		// If it attached to remove button, then toggle the remove button
		if(petCardPetcubatorToLink){
			petCardPetcubatorToLink.ToggleRemoveButton();
		}
		
		// If attached to inventory slot, then toggle the card-
		// selected method so that the pet cubator slot will know 
		// what card to assign
		if(invSlotToLink){
			// don't select if quantity is 0
			if(invSlotToLink.StackedQuantity == 0)
				return ;
		
			GameObject curClickedGameObj = this.gameObject;
			
			// if is no card set as begin selected, then set this as selected in
			//  the static public listener
			if(tapSelectedPetCard == null){
				tapSelectedPetCard = curClickedGameObj;
			}
			// if there is already a preselected card by this static public listener
			else{
				// and if said pre-selected card is not this one, then de-select it by
				// setting the button color back to normal
				tapSelectedPetCard.transform.FindChild("Background").GetComponent<Image>().color = Vector4.one;
				tapSelectedPetCard.transform.FindChild("ItemPic").GetComponent<Image>().color = Vector4.one;
				tapSelectedPetCard.transform.FindChild("Frame").GetComponent<Image>().color = Vector4.one;
				
				if(tapSelectedPetCard == curClickedGameObj)
					tapSelectedPetCard = null;
				else
					tapSelectedPetCard = curClickedGameObj;
			}
			
			// after de-select and re-listening above, if tapSelectedPetCard is still
			// not null, then change color
			if(tapSelectedPetCard != null){
				tapSelectedPetCard.transform.FindChild("Background").GetComponent<Image>().color = new Vector4(1.0f, 0.7f, 0.0f,1.0f);
				tapSelectedPetCard.transform.FindChild("ItemPic").GetComponent<Image>().color = new Vector4(1.0f, 0.7f, 0.0f,1.0f);
				tapSelectedPetCard.transform.FindChild("Frame").GetComponent<Image>().color = new Vector4(1.0f, 0.7f, 0.0f,1.0f);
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
