using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A cubator slot that accepts one orb of one shape, by drag-drop or by tap assignment. The placed
/// orb is the first child of its "Item" transform.
/// </summary>
public class UIOrbSlotPetcubator : MonoBehaviour, IDropHandler {
	Transform itemTrans;
	public GameObject item {
		get{
			if(ItemTransform && ItemTransform.childCount > 0)
				return itemTrans.GetChild(0).gameObject;
			else
				return null;
		}
	}
	public Transform ItemTransform
	{
		get{ 
			if(itemTrans == null)
			{
				itemTrans = transform.FindChild("Item");
			}
			return itemTrans;
		}
		set{ itemTrans = value;}
	}
	public Transform transRemoveButton;
	
	bool isRemoveBtnShowing = false;
	
	public bool isLocked = false;	// this gets changed in the petcubator when there
	// is a broken link .. this should be the source of truth (and the chain 
	// reaction event that updates the lock state in each orb slot
	public UIPetcubatorManager petcubatorMgr;
	
	// what type of orb can the slot accept, if success in drop
	public OrbShape orbShapeAllowed;
	public int slotIndex;
	
	void Start(){
		transRemoveButton = transform.FindChild("ButtonRemove");
		if(transRemoveButton){
			transRemoveButton.gameObject.SetActive(false);
		}
		
		// Slots start locked; the manager must unlock them before any drop or assignment works.
		SetLock(true);
	}
	
	/// <summary>
	/// Builds a non-draggable copy under Item, sized 160 by 160. Clicks on the copy only toggle the
	/// remove button, since the copy has no inventory slot above it.
	/// </summary>
	UIOrbDragHandler MakeAButtonCopyInThisSlot(GameObject originalItemInInvSlot){// this is for when a drag was successful
		// instantiate the item to assign to the individual cubator square
		var itemCopyOnSlot = (GameObject)Instantiate(originalItemInInvSlot);
		itemCopyOnSlot.name = originalItemInInvSlot.name;
		
		itemCopyOnSlot.transform.SetParent(ItemTransform);
		// Destroy() doens't DestroyImmediate(), it only destroy in the end of the frame which since I'm about to mess with other gameobjects in the hierarchy UI will become confused . .
		Destroy(itemCopyOnSlot.transform.FindChild("Frame").gameObject);
		Destroy(itemCopyOnSlot.transform.FindChild("Background").gameObject);

		// change the item on the inventory slot to a button, similar to inventory sl ot after  deque oder item
		// and change the color back to button original
		RectTransform dupRectTransform = itemCopyOnSlot.GetComponent<RectTransform>();
		dupRectTransform.anchoredPosition = Vector3.zero;
		dupRectTransform.localScale = Vector3.one;
		
		Image dupItemPic = itemCopyOnSlot.transform.FindChild("ItemPic").GetComponent<Image>();
		
		dupItemPic.GetComponent<RectTransform>().sizeDelta = new Vector2(160f,160f);
		dupItemPic.color = Vector4.one;
		
		// reset the attribute or any vars of the dup to drag handler to something
		// that's different from the original
		UIOrbDragHandler dupItemDragHandler = itemCopyOnSlot.GetComponent<UIOrbDragHandler>();
		UIOrbDragHandler origItemDragHandler = originalItemInInvSlot.GetComponent<UIOrbDragHandler>();
		
		// do the original one's work on onClick()
		dupItemDragHandler.soOrbItem = origItemDragHandler.soOrbItem;
		// Keeps OnEndDrag on this copy from refunding or destroying anything.
		dupItemDragHandler.dragAllowed = false;
		itemCopyOnSlot.GetComponent<Button>().onClick.AddListener(()=>{
			dupItemDragHandler.RespondToClick();
		});
		
		return dupItemDragHandler;
	}

	public void OnDrop (PointerEventData eventData)
	{
		if(!UIOrbDragHandler.originalItem)
			return ;
		
		if(isLocked){
			// Rejections leave dropSuccesful false, so the source's OnEndDrag returns the orb to
			// its inventory.
			UIOrbDragHandler.dropSuccesful = false;
			return ;
		}
		
		
		OrbShape shapeOfOrbBeingDropped = UIOrbDragHandler.originalItem.GetComponent<UIOrbDragHandler>().soOrbItem.orbShape;
		if(shapeOfOrbBeingDropped != this.orbShapeAllowed){
			return ;
		}
	
		// if there is no child item under <this transform>, then add the child 
		// item from the dragged item . . 
		if(!item){
			UIOrbDragHandler addedItemDragHandler = MakeAButtonCopyInThisSlot(UIOrbDragHandler.originalItem);
			
			// Must be set before the source's OnEndDrag runs, or the orb is both placed here and
			// refunded.
			UIOrbDragHandler.dropSuccesful = true;
			
			UISlotInventory inventorySlotOfOrigItem = UIOrbDragHandler.originalItem.GetComponentInParent<UISlotInventory>();
			petcubatorMgr.UpdateInformationOrb(this, inventorySlotOfOrigItem, slotIndex, addedItemDragHandler);
		}else{
			// slot taken up
			UIOrbDragHandler.dropSuccesful = false;
			
		}
	}
	
	public void ToggleRemoveButton(){
		isRemoveBtnShowing =  transRemoveButton.gameObject.activeSelf;
		isRemoveBtnShowing = !isRemoveBtnShowing;
		ShowRemoveButton(isRemoveBtnShowing);
	}
	
	public void ShowRemoveButton(bool showRemoveButton){
		isRemoveBtnShowing = showRemoveButton;
		
		transRemoveButton.gameObject.SetActive(isRemoveBtnShowing);
	}
	
	public void RemoveItem(bool addBackToInventory = true)
	{
		if(!item){
			return;
		}

		if(addBackToInventory)
			petcubatorMgr.AddBackOrbToInventory(item);

		// DestroyImmediate empties Item right away, so item reads as null to the manager call
		// below and to any drop that follows in the same frame.
		DestroyImmediate(item);
	
		ShowRemoveButton(false);
		
		petcubatorMgr.ShowOrbOnRightPane(slotIndex, false);	
	}
	
	public void SetLock(bool setLock){
		// XOR is true only when the two values differ, so an assignment happens only on an actual
		// change.
		if(this.isLocked ^ setLock) // if not setting it to the same value
		{
			this.isLocked = setLock;
		}
	}
	
	/// <summary>
	/// Tap path: pulls one orb from the inventory directly. The slot is left unchanged if the stack
	/// is empty. Like OnDrop, this path does nothing if the slot is locked or already
	/// occupied.
	/// </summary>
	public void AssignOrbFromInventorySlot(GameObject orbInInventorySlot){
		if(isLocked || item){
			return ;
		}
		// the inventory slot from which to call Dequeue, and maybe the item has alread been picked up
		UISlotInventory inventorySlot = orbInInventorySlot.transform.parent.parent.GetComponent<UISlotInventory>();
		bool dragAllowed = inventorySlot.PullItemOut(1);
			
		// if there's a successful "drop" onto this petcubator slot
		if(dragAllowed){
			UIOrbDragHandler addedItemDragHanlder = MakeAButtonCopyInThisSlot(orbInInventorySlot);
			
			// so it won't deselect something when releasing touch if apporiate
			UIOrbDragHandler.tapSelectedOrb = null;
			
			petcubatorMgr.UpdateInformationOrb(this, inventorySlot, slotIndex, addedItemDragHanlder);
		}
	}
	
	public void AssignOrbToHere(){
		GameObject orb = UIOrbDragHandler.tapSelectedOrb;
		
		// if not selected
		if(orb == null){
			return ;
		}
		
		// if doesn't not match ..
		OrbShape shapeOfSelectedOrb = UIOrbDragHandler.tapSelectedOrb.GetComponent<UIOrbDragHandler>().soOrbItem.orbShape;
		if(shapeOfSelectedOrb != this.orbShapeAllowed){
			return ;
		}
		
		// duplicate a copy of the orb, assign the attributes of the 
		// orb's drag handler to the new copy, then deque item from inventory
		// for successful "drop"
		AssignOrbFromInventorySlot(orb);
	}
}
