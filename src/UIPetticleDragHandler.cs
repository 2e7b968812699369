using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Alriria.Core;

/// <summary>
/// Handles the draggin and dropping of UIPetticles.
/// Also handles the tap selection.
/// </summary>
public class UIPetticleDragHandler : MonoBehaviour,
									IDragHandler, IEventSystemHandler,
									IBeginDragHandler, IEndDragHandler {

	public static GameObject itemBeingDragged;
	private RectTransform draggedItmRectTransform;

	///<summary>The original item from which the itemBeingDragged duplicated from.</summary>
	public static GameObject originalItem;

	/// <summary>
	/// Record the original inventory grid for the current PetticleData item
	/// </summary>
	private Transform startParent;  // the inventory grid



	///<summary>
	///The inventory slot which this PetticleData's icon sits
	///</summary>
	private UISlotInventory slotInInventory;

	///<summary>
	///True if it is ok to drag this item out. (item is not a Rif, plus some other conditions)
	///</summary>
	public bool dragAllowed;

	///<summary>
	///True if drop on a correct target
	///</summary>
	public static bool dropSuccesful;

	public SOPetticleRif soPetticleRif;

	///<summary>
	///The PetticleData item icon that is selected (tapped).
	///</summary>
	public static GameObject tapSelectedPetticle;

	///<summary>
	///The UIPetticleFormationManager that this petticle icon points to in it's inspector.
	///</summary>
	public UIPetticleFormationManager petFormMgr;
	private RectTransform thisItemRectTrans;
	private Rect itemSpriteRectTrans;
	public float firstHoldTime;
	public float curHoldDuration;
	private float holdDurationUntilDragEnabled = 1f; //to defined how long to hold a petticle icon before it become draggable

	///<summary>
	/// whether this draggedItem is itself a copy of the original
	///</summary>
	private bool isADraggedCopy;


	//check whether or not a hold drag popup SFX is played before
	//so that SFX only once
	private bool holdDragPopupSFXPlayed;


	private bool hasGoneOutOfBox;

	private bool isScrolling;


	/// <summary>
	/// To stop grid from scrolling if user is dragging an item.
	/// </summary>
	public ScrollRect theScrollRect;




	void Start () {

		theScrollRect = transform.parent.parent.parent.parent.GetComponent<ScrollRect> ();

		thisItemRectTrans = GetComponent<RectTransform> ();

		itemSpriteRectTrans = transform.FindChild ("ItemPic").GetComponent<RectTransform> ().rect;

	}


	public void Update(){
		// The dragged copy skips touch polling so it cannot start a drag of its own.
		if (isADraggedCopy) {
			return;
		}

		// Only the first touch is tracked; hold timing and the out-of-box latch both depend on it.
		TouchInput[] touches = InputManager.shared ().Touches;//read only

		if (touches.Length > 0) {
			Vector3 currentTouchWRTparent = thisItemRectTrans.InverseTransformPoint (touches[0].end);
			// Once a touch leaves the icon's picture rect, hasGoneOutOfBox stays set until all
			// touches lift, so sliding back in cannot start a hold.
			if(itemSpriteRectTrans.Contains (currentTouchWRTparent) && !hasGoneOutOfBox )
			{
				if(touches[0].phase == TouchPhase.Began)
				{
					firstHoldTime = Time.time;
				}
				if(touches[0].phase == TouchPhase.Stationary)
				{
					curHoldDuration = Time.time - firstHoldTime;
					// Example: with the one-second threshold, a touch that began at 3.2 s starts
					// dragging on the first stationary frame after 4.2 s, and the sound plays once
					// per hold.
					if(!holdDragPopupSFXPlayed && curHoldDuration > holdDurationUntilDragEnabled)
					{
						holdDragPopupSFXPlayed = true;

						AudioClip ClickSE = Resources.Load<AudioClip> ("SFX/UI/SE69_UI_Select_Item&Button");
						if (AudioController.shared () != null) {
							AudioController.shared ().PlayClipAtPoint (ClickSE, Vector3.zero);
						}
						StartDragging ();
					}

				}
			}
			else
			{
				hasGoneOutOfBox = true;
			}


		} else {
			hasGoneOutOfBox = false;
			OnEndDrag(null);
		}
	}

	private void StartDragging(){
		startParent = transform.parent;
		slotInInventory = startParent.parent.GetComponent<UISlotInventory> ();   //to be used later to increase quantity
		if (slotInInventory) {
			// One unit is taken from the stack before the copy is made; if the drop fails,
			// OnEndDrag gives it back.
			dragAllowed = slotInInventory.PullItemOut (1);
			if (dragAllowed) {
				itemBeingDragged = Instantiate (gameObject);
				itemBeingDragged.name = gameObject.name;
				// The copy keeps only the picture, and blocksRaycasts is off so drop targets under
				// the pointer receive the drop instead of the copy.
				Destroy (itemBeingDragged.transform.FindChild ("Background").gameObject);
				Destroy (itemBeingDragged.transform.FindChild ("Frame").gameObject);
				itemBeingDragged.GetComponent<Image> ().color = new Vector4 (1, 1, 1, 0.0f);
				itemBeingDragged.GetComponent<CanvasGroup> ().blocksRaycasts = false;
				originalItem = gameObject;  //reference the original "spawner" item

				//parent it to our dedicated DraggedItem parent
				itemBeingDragged.transform.SetParent (GameObject.Find ("DraggedItem").transform);


				draggedItmRectTransform = itemBeingDragged.GetComponent<RectTransform> ();
				draggedItmRectTransform.localScale = Vector3.one;

				//offset it a little bit
				draggedItmRectTransform.position = gameObject.transform.position + 5 * new Vector3 (1, 1, 0);


				//make it bring to the top (in terms of canvas render order)
				Canvas itemCanvas = itemBeingDragged.AddComponent<Canvas> ();
				itemCanvas.overrideSorting = true;  //forcing the canvas to create another sorting order level
												//so that dragged item can render above the inventory slot
				itemCanvas.sortingOrder = 10000;  //must put bigger than that of any other canvas

				Image itemPic = itemBeingDragged.transform.FindChild ("ItemPic").GetComponent<Image> ();
				itemPic.color = Vector4.one;

				// The flag is set on the copy so its Update returns at once.
				itemBeingDragged.GetComponent<UIPetticleDragHandler> ().isADraggedCopy = true;
				dropSuccesful = false;
			}
		}
	}

	public void OnBeginDrag(PointerEventData eventData){
		if(theScrollRect == null)
		{
			return;
		}

		// Drag events are passed on to the scroll view so the grid still scrolls when no item is
		// held.
		theScrollRect.OnBeginDrag (eventData);


		//the hold duration must be more than some threshold to enable dragging
		if(curHoldDuration < holdDurationUntilDragEnabled)
		{
			return;
		}

		//when the user has already tapped 1 item at some point of time
		if (tapSelectedPetticle) {
			return;
		}

	} //End OnBeginDrag

	public void OnDrag(PointerEventData eventData){
		if(theScrollRect == null)
		{
			return;
		}


		// While nothing is being dragged, the gesture counts as scrolling, which blocks
		// RespondToClick until the drag ends.
		if(itemBeingDragged == null)
		{
			theScrollRect.OnDrag (eventData);
			isScrolling = true;

		}

		//the hold duration must be more than some threshold to enable dragging
		if(curHoldDuration < holdDurationUntilDragEnabled)
		{
			return;
		}

		if (!dragAllowed) {
			return;
		}

		// Moving by the screen delta follows the finger as long as the canvas scale is one to one.
		draggedItmRectTransform.position += new Vector3 (eventData.delta.x, eventData.delta.y, 0);   //this line works for Main Canvas, which is Screen Space - Overlay
	}							//and for PartyGUI, which is Screen Space Camera

	public void OnEndDrag(PointerEventData eventData){
		if(theScrollRect == null)
		{
			return;
		}

		// A null event comes from Update or a focus loss; the scroll view only gets real pointer
		// events.
		if(eventData != null)
		{
			theScrollRect.OnEndDrag (eventData);
		}

		isScrolling = false;
		curHoldDuration = 0;

		holdDragPopupSFXPlayed = false;
		hasGoneOutOfBox = false;

		if (!dragAllowed) {
			return;
		}

		dragAllowed = false;    //reset it

		// Without a successful drop, the unit taken in StartDragging goes back to the inventory
		// slot.
		if (!dropSuccesful) {
			if (slotInInventory != null) {
				slotInInventory.IncreaseQuantity(1);	
			}
		}
		dropSuccesful = false;  //reset it		
		originalItem = null;

		Destroy (itemBeingDragged);
		itemBeingDragged = null;
		// Ending a drag also clears any tap selection.
		tapSelectedPetticle = null;

	} //End OnEndDrag

	/// <summary>
	/// Responds to tap click on a petticle icon in the inventory.
	/// </summary>
	public void RespondToClick(){

		//disable this method when dragging
		if(itemBeingDragged)
		{
			return;
		}

		if(isScrolling)
		{
			return;
		}
			

		// Only one of these lookups is expected to hit, depending on whether the icon sits in an
		// equipped slot or in an inventory slot.
		UIPetticleSlotEquipped petticleSlotEquipped = transform.parent.parent.GetComponent<UIPetticleSlotEquipped> ();
		UISlotInventory petInvSlot = transform.parent.parent.GetComponent<UISlotInventory>(); //the original petticle inventory

		string clickSEPath = "SFX/UI/SE71_UI_Equip";

		// Each bonding type has its own equip sound; other types keep the default sound.
		if(soPetticleRif.petticleType == PetticleBondingType.Covabon)
		{
			clickSEPath = "SFX/UI/SE72_UI_Equip_Covabon_Petticle";

		}
		else if(soPetticleRif.petticleType == PetticleBondingType.Metabon)
		{
			clickSEPath = "SFX/UI/SE73_UI_Equip_Metabon_Petticle";

		}
		else if(soPetticleRif.petticleType == PetticleBondingType.Iobon)
		{
			clickSEPath = "SFX/UI/SE74_UI_Equip_Aiobon_Petticle";

		}

		AudioClip ClickSE = Resources.Load<AudioClip> (clickSEPath);

		if (AudioController.shared () != null) {
			AudioController.shared ().PlayClipAtPoint (ClickSE, Vector3.zero);
		}

		if (petticleSlotEquipped) {
			petticleSlotEquipped.ToggleRemoveButton (); //close "remove button" on existing slot
		}	

		if (petInvSlot) { //this petticle still comes from inventory
			// An empty stack cannot be selected.
			if (petInvSlot.StackedQuantity == 0) {
				return;
			}

			GameObject thisPetticle = gameObject;

			//tapSelectedPetticle works as memory referencing the item being selected
			//if nothing is selected yet, then select and highlight this item
			if (tapSelectedPetticle == null) {
				tapSelectedPetticle = thisPetticle;

				//this is safety iteration just incase user somehow tried to tap another item
			} else {
				// The old selection's colours are reset first; tapping the same icon again
				// deselects it.
				tapSelectedPetticle.transform.FindChild ("Background").GetComponent<Image> ().color = Vector4.one;
				tapSelectedPetticle.transform.FindChild ("ItemPic").GetComponent<Image> ().color = Vector4.one;
				tapSelectedPetticle.transform.FindChild ("Frame").GetComponent<Image> ().color = Vector4.one;

				if (tapSelectedPetticle == thisPetticle) {
					tapSelectedPetticle = null;
				} else {
					tapSelectedPetticle = thisPetticle;
				}


			}


			SOPetticleRif petticleRif = null;
			//high light & pass
			if (tapSelectedPetticle != null) {
				tapSelectedPetticle.transform.FindChild ("Background").GetComponent<Image> ().color = new Vector4 (1.0f, 0.7f, 0.0f, 1.0f);
				tapSelectedPetticle.transform.FindChild ("ItemPic").GetComponent<Image> ().color = new Vector4 (1.0f, 0.7f, 0.0f, 1.0f);
				tapSelectedPetticle.transform.FindChild ("Frame").GetComponent<Image> ().color = new Vector4 (1.0f, 0.7f, 0.0f, 1.0f);

				UIPetticleDragHandler dragHndlr = tapSelectedPetticle.GetComponent<UIPetticleDragHandler> ();
				petticleRif = dragHndlr.soPetticleRif;
			}



			// When the selection is cleared a null rif is passed, so the formation manager gets
			// called on deselect as well as select.
			petFormMgr.HighlightAvailableSpot (petticleRif);
		}

	} //End RespondToClick

	/// <summary>
	/// To fix the problem that after hold dragging a petticle item icon
	/// user put hand outside the view and touch will be obsolete.
	/// To stop dragging of the petticle item icon immediately
	/// </summary>
	/// <param name="focusStatus">If set to <c>true</c> focus status.</param>
	private void OnApplicationFocus(bool focusStatus) {
		// Losing focus can drop the touch without an end phase, so the drag is ended here.
		if(focusStatus == false) {
			OnEndDrag(null);
		}
	}  //End OnApplicationFocus

} //End class UIPetticleDragHandler
