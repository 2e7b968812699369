/*
 * Handles one equip slot in the petticle formation screen. A petticle arrives either by drag
 * (OnDrop, reading the static UIPetticleDragHandler.originalItem) or by tap
 * (AssignSelectedPetticleToHere, reading tapSelectedPetticle). Both paths build a non-draggable
 * copy of the inventory button under the slot's Item child and pass it to
 * petFormMgr.UpdateInformation. A child under Item blocks further assignments, so a slot holds one
 * petticle. RemoveItem undoes this through the manager and unequips slotIndex in PetticleManager.
 * When battlePetSlot is set, a petticle must first pass a combo check against that slot's
 * petticle.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Alriria.Core;
using TMPro;

[System.Serializable]
public class PetticleItemWithQuantity
{
	public SOPetticleRif soPetRif;
	public int petLevel;
	public int quantity;

	/// <summary>
	/// Pairs a petticle asset with a level and a count; the constructor always starts quantity at
	/// 1.
	/// </summary>
	public PetticleItemWithQuantity( SOPetticleRif SOPetRif, int petticleLevel )
	{
		soPetRif = SOPetRif;
		petLevel = petticleLevel;
		quantity = 1;
	}
}

public class UIPetticleSlotEquipped : MonoBehaviour, IDropHandler
{
    private Transform itemTrans;
    public Transform transRemoveButton;
    private bool isRemoveBtnShowing=false;
    public UIPetticleFormationManager petFormMgr;
    public bool isLocked=false;
    public UIPetticleSlotEquipped unlockableSlot;
    public UIPetticleSlotEquipped battlePetSlot;
    public Animator ringAndLockAnimator;
	public TextMeshProUGUI txtPetName;
	public int slotIndex;

    public GameObject item
    {
        get
        {
            // The equipped petticle is the first child of ItemTransform. This is null when the
            // slot is empty or has no Item child.
            if ( ItemTransform && ( ItemTransform.childCount > 0 ) )
                return ( itemTrans.GetChild( 0 ).gameObject );
            else
                return null;
        }
    }

    public Transform ItemTransform
    {
        get
        {
            // The Item child is looked up by name and cached. If no such child exists, the lookup
            // runs again on every access.
            if ( itemTrans == null )
            {
                itemTrans = this.transform.FindChild( "Item" );
            }
            return itemTrans;
        }
        set
        {
            itemTrans = value;
        }
    }

    private void Start()
    {
        transRemoveButton = this.transform.FindChild("ButtonRemove");
        if (transRemoveButton)
        {
            transRemoveButton.gameObject.SetActive(false);
        }
        // An empty slot starts with ring and lock hidden, while a slot that already holds a
        // petticle plays the Locking animation instead.
        if (item == null)
        {
            ShowGoldRingAndLock(false);
        }
        else
        {
            PlayLockingAnimation();
        }

    }

    //for UI drag and drop
    private UIPetticleDragHandler MakeAButtonCopyInThisSlot(GameObject originalItemInInvSlot)
    {
        // Clones the inventory button under Item and removes its Frame. It then recentres the copy
        // at scale one and resets the background and picture tint to opaque white.
        GameObject dummyItem = Instantiate(originalItemInInvSlot) as GameObject;
        dummyItem.name = originalItemInInvSlot.name;
        dummyItem.transform.SetParent(ItemTransform);
		      Destroy(dummyItem.transform.FindChild("Frame").gameObject);
        RectTransform dummyItemRect = dummyItem.GetComponent<RectTransform>();
        dummyItemRect.anchoredPosition = Vector3.zero;
        dummyItemRect.localScale = Vector3.one;

        Image dupItemBackground = dummyItem.transform.FindChild("Background").GetComponent<Image>();
        Image dupItemPic = dummyItem.transform.FindChild("ItemPic").GetComponent<Image>();
        dupItemBackground.color = Vector4.one;
        dupItemPic.color = Vector4.one;
        UIPetticleDragHandler dupItemDragHandler = dummyItem.GetComponent<UIPetticleDragHandler>();
        UIPetticleDragHandler origItemDragHandler = originalItemInInvSlot.GetComponent<UIPetticleDragHandler>();
        dupItemDragHandler.soPetticleRif = origItemDragHandler.soPetticleRif;
        dupItemDragHandler.petFormMgr = origItemDragHandler.petFormMgr;
        // The rounded thumbnail loads on this slot's coroutine. The null check skips the
        // assignment if the copy's image was destroyed before loading finished.
        StartCoroutine(dupItemDragHandler.soPetticleRif.LoadAsyncPetticleSpriteThumbnailRounded(delegate (Sprite roundedThumbnail) 
        {
            if (dupItemPic)
                dupItemPic.sprite = roundedThumbnail;
        }));
        // The copy cannot be dragged again; clicking it forwards to the drag handler's
        // RespondToClick.
        dupItemDragHandler.dragAllowed = false;

  			Button dummyItemButton = dummyItem.GetComponent<Button>();
  			dummyItemButton.onClick.AddListener(() => dupItemDragHandler.RespondToClick());
        return dupItemDragHandler;
    }

    public void OnDrop(PointerEventData eventData)
    {
        // Drops with no dragged item are ignored. A locked slot rejects the drop by setting the
        // static dropSuccesful flag to false.
        if (!UIPetticleDragHandler.originalItem)
            return;
        if (isLocked)
        {
            UIPetticleDragHandler.dropSuccesful = false;
            return;
        }


        // A slot linked to a battle pet accepts only petticles that the battle pet's asset can be
        // enhanced by, and it registers the combo before placement. A rejected petticle returns
        // without touching dropSuccesful.
        if (battlePetSlot)
        {
            SOPetticleRif battlePetSO = battlePetSlot.item.GetComponent<UIPetticleDragHandler>().soPetticleRif;
            SOPetticleRif petticleSO = UIPetticleDragHandler.originalItem.GetComponent<UIPetticleDragHandler>().soPetticleRif;
            if (!battlePetSO.CanBeEnhanced(petticleSO))
                return;
            PetticleManager.shared().ComboFormed(battlePetSO, petticleSO);
        }
        // Only an empty slot takes the drop. The inventory slot the dragged button came from is
        // passed to the manager along with the new copy.
        if (!item)
        {
            UIPetticleDragHandler dummyItemDragHandler = MakeAButtonCopyInThisSlot(UIPetticleDragHandler.originalItem);
            UIPetticleDragHandler.dropSuccesful = true;
            UISlotInventory originalSlot = UIPetticleDragHandler.originalItem.GetComponentInParent<UISlotInventory>();
            petFormMgr.UpdateInformation( this, originalSlot, dummyItemDragHandler, true );
        }
        else
        {
            UIPetticleDragHandler.dropSuccesful = false;
        }
    }

    public void ToggleRemoveButton()
    {
        // The current active state is read from the button object rather than the cached flag, so
        // the toggle stays correct even if the manager changed the button elsewhere.
        isRemoveBtnShowing = transRemoveButton.gameObject.activeSelf;
        isRemoveBtnShowing = !isRemoveBtnShowing;
        ShowRemoveButton(isRemoveBtnShowing);
    }


    public void ShowRemoveButton(bool showButton)
    {

        //init state of removeButton
        isRemoveBtnShowing = showButton;
        petFormMgr.ShowRemoveButton(this.gameObject, isRemoveBtnShowing);


    }

    public void ShowGoldRingAndLock(bool showGoldRingAndLock)
    {
        this.transform.FindChild("GoldRing").gameObject.SetActive(showGoldRingAndLock);
        this.transform.FindChild("Lock").gameObject.SetActive(showGoldRingAndLock);
        if (ringAndLockAnimator)
        {
            if (showGoldRingAndLock)
                ringAndLockAnimator.Play("Activated");
            else
                ringAndLockAnimator.Play("Hidden");
        }
    }

    public void PlayLockingAnimation()
    {
        ringAndLockAnimator.Play("Locking");
    }

    public void RemoveItem()
    {
        if (!item)
            return;

        // The manager receives the item before it is destroyed. DestroyImmediate removes the child
        // at once, so item already reads null for the validation and skill updates below.
        petFormMgr.AddBackPetticleToInventory(item);

        DestroyImmediate(item);
        ShowRemoveButton(false);
        ringAndLockAnimator.Play("Hidden");
		txtPetName.text = string.Empty;
		PetticleManager.shared().UnequipPetticle2 (slotIndex);

        petFormMgr.ValidatePetticleList();
        petFormMgr.UpdateSkillList();
    }

    public void SetLock(bool setLock)
    {
        // XOR is false when the state already matches, so a repeated call with the same value does
        // nothing. A locked slot is tinted mid-grey, an unlocked one plain white.
        if (!(isLocked ^ setLock))
            return;
        isLocked = setLock;
        Image backgroundImg = GetComponent<Image>();
        backgroundImg.color = isLocked ? new Vector4(0.5f,0.5f,0.5f,1) : Vector4.one;
    }

    public void AssignPetticleFromInventorySlot(GameObject petInInventorySlot, bool playPetSFXWhenEquipped)
    {

        // The inventory slot is the button's grandparent. One unit is pulled out first, and
        // nothing is created if that fails. After success, the tap selection is cleared.
        UISlotInventory soureSlotInv = petInInventorySlot.transform.parent.parent.GetComponent<UISlotInventory>();
        bool pullOutSuccess=soureSlotInv.PullItemOut(1);
        if(pullOutSuccess){
          UIPetticleDragHandler dummyItemDragHandler = MakeAButtonCopyInThisSlot(petInInventorySlot);
          UIPetticleDragHandler.tapSelectedPetticle = null;
          petFormMgr.UpdateInformation( this, soureSlotInv, dummyItemDragHandler, playPetSFXWhenEquipped );
        }
    }

    public void AssignSelectedPetticleToHere()
    {
        // Mirrors OnDrop, but also requires the GoldRing child to be active, which
        // ShowGoldRingAndLock controls. A slot with its ring hidden therefore ignores taps.
        GameObject potPetticle = UIPetticleDragHandler.tapSelectedPetticle;
        if (isLocked)
            return;
        if (!potPetticle)
            return;
        if (battlePetSlot)
        {
            SOPetticleRif battlePetSO = battlePetSlot.item.GetComponent<UIPetticleDragHandler>().soPetticleRif;
            SOPetticleRif petticleSO = potPetticle.GetComponent<UIPetticleDragHandler>().soPetticleRif;
            if (!battlePetSO.CanBeEnhanced(petticleSO))
                return;
            PetticleManager.shared().ComboFormed(battlePetSO, petticleSO);
        }
        if (item)
            return;
        if (!this.transform.FindChild("GoldRing").gameObject.activeSelf)
            return;
        AssignPetticleFromInventorySlot(potPetticle, true);
    }

}
