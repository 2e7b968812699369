using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Alriria.Core;

/// <summary>
/// Equipped book slot for one character; accepts a dropped book, builds a display copy in its
/// "Item" child and hands bookkeeping to the inventory manager.
/// </summary>
public class UIBookSlotEquipped : MonoBehaviour, IDropHandler
{
	Transform itemTrans;
	public Transform transRemoveButton;

	bool isRemoveBtnShowing = false;
	public GameObject item
	{
		get
		{
			// The equipped book is always the first child of the "Item" transform; an empty
			// container means the slot is empty.
			if (ItemTransform && ItemTransform.childCount > 0)
			{
				return itemTrans.GetChild(0).gameObject;
			}
			return null;
		}
	}

	public Transform ItemTransform
	{
		get {
			if(itemTrans == null)
			{
				// Looked up lazily and cached, so members called before Start still find the
				// container.
				itemTrans = transform.FindChild("Item");
			}
			return itemTrans;
		}
		set {
			itemTrans = value;
		}
	}

	void Start () {
		transRemoveButton = transform.FindChild("ButtonRemove");
		if (transRemoveButton)
		{
			transRemoveButton.gameObject.SetActive(false);
		}
		// The slot starts with ring and lock hidden; AssignSelectedBookToHere treats a hidden ring
		// as "not selectable".
		ShowGoldRingAndLock(false);
	}

	public UIInventoryManager inventoryMgr;

	UIBookDragHandler MakeAButtonCopyInThisSlot(GameObject originalItemInInvSlot)
	{
		// Create a button object that looks the same as the original item being replaced,
		//   plus we copy the two monobehaviour components. This is done so that we won't be
		//   modifying the original information from the scriptable object.
		GameObject dupItem = Instantiate(originalItemInInvSlot) as GameObject;	// This means we're duplicating an item from an Inventory Slot
		dupItem.name = originalItemInInvSlot.name;
		dupItem.transform.SetParent(ItemTransform);
		// The frame belongs to the inventory slot look and is dropped from the equipped copy.
		Destroy(dupItem.transform.FindChild("Frame").gameObject);
		RectTransform itemRectTrans = dupItem.GetComponent<RectTransform>();
		itemRectTrans.anchoredPosition = Vector3.zero;
		itemRectTrans.localScale = Vector3.one;
		Image bg = dupItem.transform.FindChild("Background").GetComponent<Image>();
		Image itemPic = dupItem.transform.FindChild("ItemPic").GetComponent<Image>();
		// Colours are reset to white because the source may still carry the orange tap-selection
		// tint.
		bg.color = Vector4.one;
		itemPic.color = Vector4.one;

		UIBookDragHandler dupItemDragHandler = dupItem.GetComponent<UIBookDragHandler>();
		UIBookDragHandler originalItemDragHandler = originalItemInInvSlot.GetComponent<UIBookDragHandler>();
		dupItemDragHandler.soBookItem = originalItemDragHandler.soBookItem;
		dupItemDragHandler.inventoryMgr = originalItemDragHandler.inventoryMgr;
		// The copy shares the original's item data and manager reference rather than getting new
		// ones.
		dupItemDragHandler.dragAllowed = false;		// This item is now a replica on top of the equipped slot, so we disable dragging on this one.

		// Also, replicate the same script that responds to user clicking the original Item in the inventory slot (so it pops up the same info)
		dupItem.GetComponent<Button>().onClick.AddListener(() => { dupItemDragHandler.RespondToClick(); } );

		return dupItemDragHandler;
	}

	public void OnDrop(PointerEventData eventData)
	{
		// Ignore drops that did not come from a book drag.
		if (!UIBookDragHandler.originalItem)
		{
			return;
		}

		// A locked slot rejects the drop; the drag handler then returns the book to its chest
		// slot.
		if (isLocked)
		{
			UIBookDragHandler.dropSuccesful = false;
			return;
		}
			
		if (!item)	// No item in the equipped book slot yet
		{
			// Only allow the dragged item to replace this slot if it is currently empty
			UIBookDragHandler dupItemDragHandler = MakeAButtonCopyInThisSlot(UIBookDragHandler.originalItem);

			// Alert UISlotInventory that this item is now deducted from the chest of items
			UIBookDragHandler.dropSuccesful = true;
			UISlotInventory inventorySlot = UIBookDragHandler.originalItem.GetComponentInParent<UISlotInventory>();
			inventoryMgr.UpdateInformationBook (this, inventorySlot, dupItemDragHandler);
		}
		else
		{
			// Only one book per slot; a filled slot always refuses the drop.
			UIBookDragHandler.dropSuccesful = false;	// Then dragged item will return to its original slot
		}
	}

	public void ToggleRemoveButton()
	{
		// Reads the button's actual active state rather than the cached flag, which may be stale
		// if the manager toggled it.
		isRemoveBtnShowing = transRemoveButton.gameObject.activeSelf;
		isRemoveBtnShowing = !isRemoveBtnShowing;
		ShowRemoveButton(isRemoveBtnShowing);
	}

	public void ShowRemoveButton(bool showButton)
	{
		isRemoveBtnShowing = showButton;
		// Visibility is delegated to the manager, which can also affect other slots' buttons.
		inventoryMgr.ShowBookRemoveButton(gameObject, isRemoveBtnShowing);
	}

	public void ShowGoldRingAndLock(bool showGoldRingAndLock)
	{
        // Lock here...
        transform.FindChild("GoldRing").gameObject.SetActive(showGoldRingAndLock);
		transform.FindChild("Lock").gameObject.SetActive(showGoldRingAndLock);

		if (ringAndLockAnimator)
		{
			if (showGoldRingAndLock)
			{
				ringAndLockAnimator.Play("Activated");
			}
			else
			{
				ringAndLockAnimator.Play("Hidden");
			}
		}
	}

	public void RemoveItem()
	{
		if (!item)
		{
			return;
		}
		// The item is handed back to the inventory before it is destroyed, while the reference is
		// still valid.
		inventoryMgr.AddBackBookToInventory(item);
		txtBookName.text = string.Empty;
		// DestroyImmediate, not Destroy, so the item getter returns null straight away for the
		// calls that follow.
		DestroyImmediate(item);	// Removes itself from the equippedList
		ShowRemoveButton(false);
		ringAndLockAnimator.Play("Hidden");
		PartyManager.shared().GetRoubStatistic().RemoveWeapon();
		inventoryMgr.UpdateRoubStatsByBook();
	}

	public bool isLocked = false;	// We want to check if this book UI can be changed (i.e. Chr has not made a commitment yet)
	public void SetLock(bool setLock)
	{
		// Only acts on a real change; repeated calls with the same value do nothing.
		if (isLocked ^ setLock)
		{
			isLocked = setLock;
			Image itemHighlight = GetComponent<Image>();
			// Locked slots are dimmed to half grey; unlocked slots are full white.
			itemHighlight.color = isLocked ? new Vector4(0.5f, 0.5f, 0.5f, 1) : Vector4.one;
		}
	}

	public Animator ringAndLockAnimator;
	public TMPro.TextMeshProUGUI txtBookName;
	public void AssignBookFromEquippedList(EquipmentItem soBookItem)
	{
		// Builds the item from scratch instead of copying an inventory slot, for books already
		// equipped when the screen opens.
		GameObject item = new GameObject(soBookItem.GetItemName());
		item.transform.SetParent(ItemTransform);
		// We don't want this one to trigger UISlotInventory's OnDrop event! Because that's a possible source to trigger infinite loop
		RectTransform itemRectTrans = item.AddComponent<RectTransform>();
    	itemRectTrans.localPosition = Vector3.zero;
		itemRectTrans.localScale = Vector3.one;
		CanvasGroup itemCG = item.AddComponent<CanvasGroup>();
		Image itemImage = item.AddComponent<Image>();
		// The root image is fully transparent and only serves as a raycast target for the button.
		itemImage.color = new Color(1, 1, 1, 0);
		IUITouchHandler itmBtnUITouchHandler = item.AddComponent<UIBookDragHandler>();
		itmBtnUITouchHandler.SetSO(soBookItem);
		itmBtnUITouchHandler.SetUIManager(inventoryMgr);

		Button itemButton = item.AddComponent<Button>();
		itemButton.onClick.AddListener(() => { itmBtnUITouchHandler.RespondToClick(); } );

		// Inventory item background - create an empty object first then add in the respective components
		GameObject itemBg = new GameObject("Background");
		itemBg.layer = LayerMask.NameToLayer("UI");
		itemBg.transform.SetParent(item.transform);
		RectTransform itemBgSprite = itemBg.AddComponent<RectTransform>();
		itemBgSprite.sizeDelta = new Vector2(160, 160);
		itemBgSprite.localPosition = Vector3.zero;
		itemBgSprite.localScale = Vector3.one;
		Image bgImage = itemBg.AddComponent<Image>();
		// Both images wait in transparent state; the callbacks check the image still exists,
		// because the slot may be cleared before loading finishes.
		bgImage.color = Vector4.zero;	// Set to be transparent first, until the sprite is loaded
		StartCoroutine(soBookItem.LoadAsyncItemBGRounded((bgSprite) => {
			if (bgImage)
			{
				bgImage.sprite = bgSprite;
				bgImage.color = Vector4.one;
			}
		}));

		// The book's main sprite
		GameObject itemPic = new GameObject("ItemPic");
		itemPic.layer = LayerMask.NameToLayer("UI");
		itemPic.transform.SetParent(item.transform);
		RectTransform itemPicSprite = itemPic.AddComponent<RectTransform>();
		itemPicSprite.sizeDelta = new Vector2(140, 140);
		itemPicSprite.localPosition = Vector3.zero;
		itemPicSprite.localScale = Vector3.one;
		Image itemPicImage = itemPic.AddComponent<Image>();
		itemPicImage.color = Vector4.zero;	// Set to transparent until sprite is loaded
		StartCoroutine(soBookItem.LoadAsyncItemSpriteFull((itemSprite) => {
			if (itemPicImage)
			{
				itemPicImage.sprite = itemSprite;
				itemPicImage.color = Vector4.one;
			}
		}));

		ringAndLockAnimator.Play("Locking");
        
        // Here...Currently this item should be an equipped item for the Orb - character book
		txtBookName.text = soBookItem.GetItemName();
    }

	/// <summary>
	/// This will pull out the item from the chest slot, and place it into this equipped slot
	/// </summary>
	/// <param name="bookInInventorySlot">The chest inventory's book slot.</param>
	public void AssignBookFromInventorySlot(GameObject bookInInventorySlot)
	{
		// Expects the book two levels below its UISlotInventory (slot, container, item).
		UISlotInventory inventorySlot = bookInInventorySlot.transform.parent.parent.GetComponent<UISlotInventory>();
		// Nothing is copied if the chest slot cannot give up one unit.
		bool pullingSuccessful = inventorySlot.PullItemOut(1);
		if (pullingSuccessful)
		{
			UIBookDragHandler dupItemDragHandler = MakeAButtonCopyInThisSlot(bookInInventorySlot);
            // The tap selection is cleared once the book has moved, so a second tap cannot assign
            // it again.
            UIBookDragHandler.tapSelectedBook = null;
			inventoryMgr.UpdateInformationBook(this, inventorySlot, dupItemDragHandler);
		}
	}

	public void AssignSelectedBookToHere()
	{
		GameObject bookInInventorySlot = UIBookDragHandler.tapSelectedBook;

		if (!bookInInventorySlot)	// Nothing selected in the chest inventory
			return;

		// The gold ring doubles as the flag that this slot is open to tap-assignment.
		if (!transform.FindChild("GoldRing").gameObject.activeSelf)	// This slot is not enabled for selection at this moment
			return;

		AssignBookFromInventorySlot(bookInInventorySlot);
	}
}
