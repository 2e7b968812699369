using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

using TMPro;
using Alriria.Core;

/// <summary>
/// Equipped potion slot. It holds at most one potion, as the first child of the "Item" child, and
/// accepts it by drop or by tap only while unlocked.
/// </summary>
public class UIPotionSlotEquipped : MonoBehaviour, IDropHandler
{
	// Use this transform to check the inventory Item Slot inside this Slot 
	Transform itemTrans;
	public Transform ItemTransform
	{
		get
		{
			// The lookup runs once and is cached, so a child named "Item" must exist under this
			// slot before first access. The setter can replace the cached transform.
			if (itemTrans == null)
			{
				itemTrans = transform.FindChild("Item");
			}
			return itemTrans;
		}
		set
		{
			itemTrans = value;
		}
	}

	/// <summary>
	/// Gets the invetory item.
	/// </summary>
	/// <value>The invetory item.</value>
	public GameObject item
	{
		get
		{
			if (ItemTransform && ItemTransform.childCount > 0)
			{
				// Reads the cached field directly, which is valid only because ItemTransform has
				// just filled it.
				return itemTrans.GetChild(0).gameObject;
			}
			return null;
		}
	}


	public Transform transRemoveButton;
	bool isRemoveBtnShowing;

	public Transform transPotName;
	bool isPotNameShowing;

	public UIInventoryManager inventoryMgr;

	public bool isLocked;

	public Animator ringAndLockAnimator;

	public TextMeshProUGUI txtPotName;

	public int slotIndex;

	void Start()
	{
		transRemoveButton = transform.FindChild("ButtonRemove");
		transPotName = transform.FindChild("PotName");
		if (transRemoveButton) 
		{ 
			transRemoveButton.gameObject.SetActive(false); 
		}

		ShowGoldRingAndLock(false);
	}

	/// <summary>
	/// Clones an inventory entry into this slot. The original stays in its inventory slot, so the
	/// caller decides how the count changes.
	/// </summary>
	UIPotionDragHandler MakeAButtonCopyInThisSlot(GameObject originalItemInInvSlot)
	{
		// Enable this PotName. Because this is an equipped slot item
		transPotName = transform.FindChild("PotName");
		transPotName.gameObject.SetActive(true);

		// 1. Duplicate the item into this slot
		GameObject dupItem = GameObject.Instantiate(originalItemInInvSlot) as GameObject;
		dupItem.name = originalItemInInvSlot.name;
		dupItem.transform.SetParent(ItemTransform);

		// 2. Remove the frame from the duplicate
		Destroy(dupItem.transform.FindChild("Frame").gameObject);

		// 3. Reset position and scale
		RectTransform dupItemRectTrans = dupItem.GetComponent<RectTransform>();
		// The clone keeps its source's layout, so it is re-centred and its scale reset to 1 under
		// the new parent.
		dupItemRectTrans.anchoredPosition = Vector3.zero;
		dupItemRectTrans.localScale = Vector3.one;

		// 4. Make all images in the newly created dup Item opaque white
		Image dupItemBg = dupItem.transform.FindChild("Background").GetComponent<Image>();
		Image dupItemPic = dupItem.transform.FindChild("ItemPic").GetComponent<Image>();
		dupItemBg.color = Vector4.one;
		dupItemPic.color = Vector4.one;

		// 5. Copy the drag handler data and make the duplicate clickable
		UIPotionDragHandler dupItemDragHandler = dupItem.GetComponent<UIPotionDragHandler>();
		UIPotionDragHandler origItemDragHandler = originalItemInInvSlot.GetComponent<UIPotionDragHandler>();
		dupItemDragHandler.soPotionItem = origItemDragHandler.soPotionItem;
		dupItemDragHandler.inventoryMgr = origItemDragHandler.inventoryMgr;
		// An equipped copy can't be dragged out again. It responds only to clicks, and removal
		// goes through RemoveItem.
		dupItemDragHandler.dragAllowed = false;

		dupItem.GetComponent<Button>().onClick.AddListener( 
			() => {    
				dupItemDragHandler.RespondToClick();
			}
		);

		return dupItemDragHandler;
	} // end MakeAButtonCopyInThisSlot

	/// <summary>
	/// The drag handler reads dropSuccesful after the drop, so every branch that rejects a drop
	/// sets it to false.
	/// </summary>
	public void OnDrop(PointerEventData eventData)
	{
		// There is no dragging, just return
		if (!UIPotionDragHandler.originalItem)
		{ return; }

		// Can't put anything in this slot because it's locked
		if (isLocked)
		{ 
			// Set explicitly so a success flag left over from an earlier drop can't make a drop
			// onto a locked slot count as successful.
			UIPotionDragHandler.dropSuccesful = false;
			return; 
		}

		// If this slot doesn't hold any item, still it accepts your drop
		// The Drop is successful
		if (!item)
		{ 
			// 1. Copy and insert item in inventory slot into this Item slot
			UIPotionDragHandler dupItemDragHandler = MakeAButtonCopyInThisSlot(UIPotionDragHandler.originalItem);
			UIPotionDragHandler.dropSuccesful = true;

			// 2. Update model, send this dup to mgr , mgr will then take the appropriate action
			UISlotInventory uiInvSlot = UIPotionDragHandler.originalItem.GetComponentInParent<UISlotInventory>();
			inventoryMgr.UpdateInformationPotion(this,
			                               uiInvSlot,
			                               slotIndex,
			                               dupItemDragHandler);
		} 
		else 
		{  // If this item slot holds an item, you can't add to this item slot
			UIPotionDragHandler.dropSuccesful = false;
		}

	} // end OnDrop

	public void ToggleRemoveButton()
	{
		// Reads the live active state instead of the cached flag, so the toggle stays correct if
		// something else hid the button.
		isRemoveBtnShowing = transRemoveButton.gameObject.activeSelf;
		isRemoveBtnShowing = !isRemoveBtnShowing;
		
		ShowRemoveButton(isRemoveBtnShowing);

		// We should show PotName when the removeButton is hidden
		transPotName = transform.FindChild("PotName");
		// The name and the remove button share the same space, so exactly one of them is visible
		// at a time.
		if (isRemoveBtnShowing)
		{
			transPotName.gameObject.SetActive(false);
		}
		else
		{
			transPotName.gameObject.SetActive(true);
		}
	}
	void ShowRemoveButton(bool showButton)
	{
		isRemoveBtnShowing = showButton;

		// Tell manager which equipped slot is active for removal
		inventoryMgr.ShowPotionRemoveButton(this.gameObject,
		                              isRemoveBtnShowing);
	}

	public void ShowGoldRingAndLock(bool showGoldRingAndLock)
	{
		transform.FindChild("GoldRing").gameObject.SetActive(showGoldRingAndLock);
		transform.FindChild("Lock").gameObject.SetActive(showGoldRingAndLock);

		if (ringAndLockAnimator) 
		{ 
			if (showGoldRingAndLock)
			{
				// The state names "Activated", "Hidden" and "Locking" must exist in the animator
				// controller.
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
		{ return; }

		// 1. Give the potion back to the inventory
		inventoryMgr.AddBackPotionToInventory(item);

		// 2. Clear item info on inventory panel
		inventoryMgr.ShowItemInfoOnRightPanel(null, null, false);
		inventoryMgr.ShowPotionUseButton(false, -1);

		// 3. Hide the potion name
		transPotName = transform.FindChild("PotName");
		transPotName.gameObject.SetActive(false);
		txtPotName.text = string.Empty;

		// 4. Remove the item from this slot
		DestroyImmediate(item);
		ShowRemoveButton(false);
		ringAndLockAnimator.Play("Hidden");

		// 5. Inform data model
		PartyManager.shared().GetRoubStatistic().RemovePotionAtIndex(slotIndex);

	} // end RemoveItem

	public void SetLock(bool setLock)
	{
		// setLock is different from current XOR , mean there is a setting
		if ( isLocked ^ setLock )
		{
			isLocked = setLock;

			Image bg = GetComponent<Image>();
			bg.color = isLocked ? new Vector4(0.5f, 0.5f, 0.5f, 1) : Vector4.one;
		}

	} // SetLock

	public void AssignPotionFromEquippedList(PotionItem soPotItem)
	{
		// Guard condition
		if (soPotItem == null) { return; }

		// 1. Create game object
		GameObject createdPotItem = new GameObject(soPotItem.GetItemName());
		createdPotItem.transform.SetParent(ItemTransform);

		// 2. Adjust RectTransform : Guarantee zoom , pos right 
		RectTransform goRectTrans = createdPotItem.AddComponent<RectTransform>();
		goRectTrans.localPosition = Vector3.zero;
		goRectTrans.localScale = Vector3.one;

		// 3.
		CanvasGroup trgtCanvasGroup = createdPotItem.AddComponent<CanvasGroup>();

		// 4. This last image make item clickable
		Image invisiClickableImg = createdPotItem.gameObject.AddComponent<Image>();
		// A fully transparent image still catches raycasts, so the whole item area can be clicked.
		invisiClickableImg.color = new Vector4(1,1,1,0);

		// 5. Add the potion drag handler
		IUITouchHandler itmBtnUITouchHandler = createdPotItem.AddComponent<UIPotionDragHandler>();
		itmBtnUITouchHandler.SetSO(soPotItem);
		itmBtnUITouchHandler.SetUIManager(inventoryMgr);

		// 6. When click UI button will send data and so itself to uiManager
		Button itmBtn = createdPotItem.AddComponent<Button>();
		itmBtn.onClick.AddListener( 
			() => {    
				itmBtnUITouchHandler.RespondToClick();
			}
		);

		// 7. Add bg frame Image
		GameObject trgtBGGO = new GameObject("Background");
		trgtBGGO.layer = LayerMask.NameToLayer("UI");
		trgtBGGO.transform.SetParent(createdPotItem.transform);
		
		RectTransform trgtBGRectT = trgtBGGO.AddComponent<RectTransform>();
		trgtBGRectT.sizeDelta = new Vector2(160, 160);
		trgtBGRectT.localPosition = Vector3.zero;
		trgtBGRectT.localScale = Vector3.one;
		
		Image bgImage = trgtBGGO.AddComponent<Image>();
		bgImage.color = Vector4.zero;

		this.StartCoroutine(soPotItem.LoadAsyncItemBGRounded((Sprite bgSprite) => 
		{
			// The sprite can arrive after the item has been destroyed. The Unity null check skips
			// dead images.
			if (bgImage) 
			{
				bgImage.sprite = bgSprite; 
				bgImage.color = Vector4.one;
			} 
		})); 
		
		// 8. Add Item Image
		GameObject trgtItemGO = new GameObject("ItemPic");
		trgtItemGO.layer = LayerMask.NameToLayer("UI");
		trgtItemGO.transform.SetParent(createdPotItem.transform);
		
		RectTransform trgtItemRectT = trgtItemGO.AddComponent<RectTransform>();
		// The picture is 140, inset inside the 160 background. Both images start transparent until
		// their sprite loads.
		trgtItemRectT.sizeDelta = new Vector2(140, 140);
		trgtItemRectT.localPosition = Vector3.zero;
		trgtItemRectT.localScale = Vector3.one;
		
		Image itemPicImage = trgtItemGO.AddComponent<Image>();
		itemPicImage.color = Vector4.zero;

		this.StartCoroutine(soPotItem.LoadAsyncItemSpriteFull( (Sprite itemSprite) => { 
			
			if (itemPicImage) 
			{
				itemPicImage.sprite = itemSprite; 
				itemPicImage.color = Vector4.one;
			}
		})); 

		// 9. Show the potion Locking animation
		ringAndLockAnimator.Play("Locking");

		// 10. TextMeshPro Potion Name 
		txtPotName.text = soPotItem.GetItemName();

	} // end AssignPotionFromEquippedList

	public void AssignPotionFromInventorySlot(GameObject potInInventorySlot)
	{
		// 1. Take one potion out of its inventory slot
		UISlotInventory uiInvSlot = potInInventorySlot.transform.parent.parent.GetComponent<UISlotInventory>();
		// The copy is made only when PullItemOut reports true. Otherwise nothing changes here.
		bool itemSlotIsPotentiallyEmpty = uiInvSlot.PullItemOut(1);
		if (itemSlotIsPotentiallyEmpty)
		{
			// 2. Make a copy of potion into this item slot
			UIPotionDragHandler dupItemDragHandler = MakeAButtonCopyInThisSlot(potInInventorySlot);
			
			// 3. Clear the tap selection
			UIPotionDragHandler.tapSelectedPotion = null;

			// 4. Update remaining item to smallInventoryPanel
			inventoryMgr.UpdateInformationPotion(	this,
			                              uiInvSlot,
			                              slotIndex,
			                              dupItemDragHandler);
		}

	} // end AssignPotionFromInventorySlot

	public void AssignSelectedPotionToHere()
	{
		GameObject goSelectedPotion = UIPotionDragHandler.tapSelectedPotion;
		if (!goSelectedPotion)
		{ 
			return; 
		}

		// 5. Check if this Slot is locked or not
		// If the gold ring is hidden we cannot respond to a Tap, this item is locked
		GameObject glow = transform.FindChild("GoldRing").gameObject;
		// A slot that already holds a potion can't take another one
		if (!glow.activeSelf || item)
		{ 
			return; 
		}

		// 6. Finally we  can assign the potion in inventory to this slot
		AssignPotionFromInventorySlot(goSelectedPotion);

	} // end AssignSelectedPotionToHere


}
