/*
 * Holds one pet card in an incubator slot, filled either by dropping a dragged card or by placing
 * the tap-selected card. Either way the source card is cloned under the "Item" child, stripped to
 * a larger non-draggable picture, and reported to the manager with the inventory slot it came
 * from. It shares static state with UIPetCardDragHandler (originalItem, dropSuccesful,
 * tapSelectedPetCard). Start must run first so the remove button and manager are found.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UIPetCardInPetcubator : MonoBehaviour, IDropHandler {


	private Transform itemTrans;
	// returns the card item placed in this slot; read only
	public GameObject item
	{
		get{
			// Reading ItemTransform first fills the itemTrans cache, so itemTrans is set by the
			// time GetChild runs. Only the first child counts as the card.
			if (ItemTransform && ItemTransform.childCount > 0) return itemTrans.GetChild(0).gameObject;
			else return null;
		}
	}

	// Item section
	public Transform transRemoveButton;
	private bool isRemoveBtnShowing = false;

	public Transform ItemTransform
	{
		get{
			if(itemTrans==null)
			{
				// Searches direct children only. A miss leaves the cache null, so the search
				// repeats on the next read.
				itemTrans = transform.FindChild("Item");
			}
			return itemTrans;
		}
		set{ itemTrans = value; }
	}

	public UIPetcubatorManager petcubatorMgr;

	// Use this for initialization
	void Start () {
		// Item section
		transRemoveButton = transform.FindChild("ButtonRemove");
		if(transRemoveButton)
		{
			transRemoveButton.gameObject.SetActive(false);
		}

		GameObject go = GameObject.Find("PetcubatorManager");
		if(go)
		{
			petcubatorMgr = go.GetComponent<UIPetcubatorManager>();
		}
	}

	private UIPetCardDragHandler MakeAButtonCopyInThisSlot(GameObject originalItemInInvSlot)
	{
		// Make an extra item and assign it to this slot
		GameObject dupItem = Instantiate(originalItemInInvSlot) as GameObject;
		dupItem.name = originalItemInInvSlot.name;
		// SetParent keeps the world position by default, which is why the anchored position and
		// scale are reset below.
		dupItem.transform.SetParent(ItemTransform);

		// Chop off the embelishments
		Destroy(dupItem.transform.FindChild("Frame").gameObject);
		Destroy(dupItem.transform.FindChild("Background").gameObject);

		// Reset its position and size
		RectTransform dupRect = dupItem.GetComponent<RectTransform>();
		dupRect.anchoredPosition = Vector3.zero;
		dupRect.localScale = Vector3.one;

		// Make its picture bigger
		Image dupPic = dupItem.transform.FindChild("ItemPic").GetComponent<Image>();
		dupPic.GetComponent<RectTransform>().sizeDelta = new Vector2(320,320);
		dupPic.color = Vector4.one;

		// Time to tell the duped copy to display info when clicked on, and that it cannot be dragged
		UIPetCardDragHandler dupItemDragHandler = dupItem.GetComponent<UIPetCardDragHandler>();
		UIPetCardDragHandler originalItemDragHandler = originalItemInInvSlot.GetComponent<UIPetCardDragHandler>();
		// The clone reuses the original's card data rather than holding its own.
		dupItemDragHandler.soCardItem = originalItemDragHandler.soCardItem;

		dupItemDragHandler.dragAllowed = false;

		// Clicks on the clone go to its handler, since dragging it is disabled above.
		dupItem.GetComponent<Button>().onClick.AddListener(()=>{
			dupItemDragHandler.RespondToClick();
		});

		return dupItemDragHandler;
	}

	public void OnDrop( PointerEventData eventData )
	{
		// With no drag in progress nothing happens, and dropSuccesful is left as it was.
		if(!UIPetCardDragHandler.originalItem) return;
		if(!item)
		{
			// Make an extra item and assign it to this slot
			UIPetCardDragHandler newDupItemHandler = MakeAButtonCopyInThisSlot(UIPetCardDragHandler.originalItem);

			// The drag handler reads this flag to learn the drop was taken.
			UIPetCardDragHandler.dropSuccesful = true;

			// Searches upward from the dragged card for the inventory slot it came from.
			UISlotInventory originalSlot = UIPetCardDragHandler.originalItem.GetComponentInParent<UISlotInventory>();

			petcubatorMgr.UpdateInformationCard(this, originalSlot, newDupItemHandler);
		}
		else
		{
			Debug.Log(name+" OnDrop() : There is already an item here. Remove it first");
			UIPetCardDragHandler.dropSuccesful = false;
		}
	}



	#region Remove Button
	public void ToggleRemoveButton()
	{
		// Reads the button's real active state instead of the cached field, so the toggle stays
		// correct even if the button was changed elsewhere.
		isRemoveBtnShowing = transRemoveButton.gameObject.activeSelf;
		isRemoveBtnShowing = !isRemoveBtnShowing;
		ShowRemoveButton(isRemoveBtnShowing);
	}

	public void ShowRemoveButton(bool showRemoveButton)
	{
		isRemoveBtnShowing = showRemoveButton;
		transRemoveButton.gameObject.SetActive(isRemoveBtnShowing);
	}

	public void RemoveItem(bool addBackToInventory=true)
	{
		if(!item) return;

		if(addBackToInventory)
		{
			petcubatorMgr.AddBackCardToInventory(item);
		}
		// DestroyImmediate empties the slot at once, so item reads null straight away rather than
		// at the end of the frame.
		DestroyImmediate(item);
		ShowRemoveButton(false);
		petcubatorMgr.ShowCardOnRightPane(null);
		petcubatorMgr.UnlockOrbSlot(null);
		petcubatorMgr.ShowCardInventory(true);
	}
	#endregion

	public void AssignPetticleCardFromInventorySlot(GameObject cardInInventorySlot)
	{
		if(item)
		{
			Debug.Log(name+" AssignPetticleCardFromInventorySlot() : There is already an item here. Remove it first");
			return;
		}
		// Expects the card to sit exactly two levels below its UISlotInventory.
		UISlotInventory slotInInventory = cardInInventorySlot.transform.parent.parent.GetComponent<UISlotInventory>();
		// A false result means no card is copied and the tap selection is kept.
		bool hasStockLeft = slotInInventory.PullItemOut(1);

		if(hasStockLeft)
		{
			// Make an extra item and assign it to this slot
			UIPetCardDragHandler newDupItemHandler = MakeAButtonCopyInThisSlot(cardInInventorySlot);

			// Clear it from Selected
			UIPetCardDragHandler.tapSelectedPetCard = null;

			petcubatorMgr.UpdateInformationCard(this, slotInInventory, newDupItemHandler);
		}

	}

	public void AssignSelectedCardToHere()
	{
		GameObject selected = UIPetCardDragHandler.tapSelectedPetCard;
		if(!selected) {
			return;
		}

		// Occupied slots are rejected inside the called method.
		AssignPetticleCardFromInventorySlot(selected);
	}
}
