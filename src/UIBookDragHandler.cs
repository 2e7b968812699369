/*
 * Lets a book in the inventory list be tapped, scrolled or held and dragged out of its slot.
 * Update polls the first touch each frame. Holding still over the item picture for over a second
 * calls StartDragging, which takes one unit from the parent slot and spawns a see-through copy
 * that follows the pointer in OnDrag. Drags that begin before that are passed on to the enclosing
 * ScrollRect instead. OnEndDrag also runs when all touches lift or focus is lost; it destroys the
 * copy and gives the unit back unless the static dropSuccesful flag was set meanwhile.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Alriria.Core;

public class UIBookDragHandler : MonoBehaviour,
    IDragHandler,
    IEndDragHandler,
    IBeginDragHandler,
    IUITouchHandler
{

    /// <summary>
    /// Static, so one copy is shared by every book handler: while it exists, OnDrag stops feeding
    /// the ScrollRect and RespondToClick ignores taps on any book.
    /// </summary>
    public static GameObject itemBeingDragged;
    RectTransform draggedItmRectTransform = null;
    /// <summary>
    /// Refers to the book the copy was made from, for the length of one drag; OnEndDrag clears it.
    /// </summary>
    public static GameObject originalItem;
    Transform startParent;
    UISlotInventory slotInInventory;

    /// <summary>
    /// True only between a successful PullItemOut in StartDragging and the next OnEndDrag; it
    /// guards both moving the copy and returning the unit.
    /// </summary>
    public bool dragAllowed = false;
    /// <summary>
    /// Read and cleared in OnEndDrag; if it is still false when the drag ends, the pulled unit goes
    /// back to the slot.
    /// </summary>
    public static bool dropSuccesful = false;
    /// <summary>
    /// Seconds the touch must stay still over the item picture before a drag starts.
    /// </summary>
    private float holdDurationUntilDragEnabled = 1.0f;

    public  EquipmentItem soBookItem = null;
    /// <summary>
    /// Static, so across all handlers at most one book is tap-selected and tinted at a time.
    /// </summary>
    public static GameObject tapSelectedBook = null;
    public UIInventoryManager inventoryMgr;
    RectTransform thisItemRectTrans;
    /// <summary>
    /// Stored once in Start as a Rect value, so later resizing of the picture is not picked up.
    /// </summary>
    Rect itemSpriteRectTrans;
    public float firstHoldTime = 0f;
    public float curHoldDuration = 0f;
    /// <summary>
    /// Set on the clone made in StartDragging so that the clone's own Update does nothing.
    /// </summary>
    bool isADraggedCopy = false;
    bool holdDragPopupSFXPlayed = false;
    /// <summary>
    /// Once the touch leaves the picture, this stays set until all touches lift, so sliding back in
    /// cannot start a hold.
    /// </summary>
    bool hasGoneOutOfBox = false;
    /// <summary>
    /// Set while drag events are passed to the ScrollRect, so the tap that ends a scroll is not
    /// treated as a selection.
    /// </summary>
    bool isScrolling = false;

    public ScrollRect theScrollRect;



    // Use this for initialization
    void Start()
    {
        // The ScrollRect is expected four levels up; if it is missing, all three drag callbacks
        // return at once.
        theScrollRect = transform.parent.parent.parent.parent.GetComponent<ScrollRect>();
        thisItemRectTrans = GetComponent<RectTransform>();
        itemSpriteRectTrans = transform.FindChild("ItemPic").GetComponent<RectTransform>().rect;
    }

    public void Update()
    {
        if (isADraggedCopy) return;
        if (SingletonMonoBehaviour<InputManager>.shared() == null) return;

        Alriria.Core.TouchInput[] touches = SingletonMonoBehaviour<InputManager>.shared().Touches;
        if (touches.Length > 0)
        {
            // Only the first touch is read; it is converted into this item's local space before
            // being tested against the picture rect.
            Vector3 ourTouchPosition = GetComponent<RectTransform>().InverseTransformPoint(touches[0].end);

            if (itemSpriteRectTrans.Contains(ourTouchPosition) && !hasGoneOutOfBox)
            {
                if (touches[0].phase == TouchPhase.Began)
                {
                    firstHoldTime = Time.time;
                }
                if (touches[0].phase == TouchPhase.Stationary)
                {
                    // For example, a touch that began at Time.time 3.0 and is still at 4.2 gives
                    // 1.2, above the 1.0 limit, so the sound plays and the drag starts;
                    // holdDragPopupSFXPlayed keeps this to once per hold.
                    curHoldDuration = Time.time - firstHoldTime;
                    if (!holdDragPopupSFXPlayed && curHoldDuration > holdDurationUntilDragEnabled)
                    {
                        holdDragPopupSFXPlayed = true;
                        AudioClip clip = Resources.Load<AudioClip>("SFX/UI/SE69_UI_Select_Item&Button");
                        SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(clip, Vector3.zero);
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
            // With no touches this runs every frame; unless a drag is live, OnEndDrag then only
            // resets the hold state.
            hasGoneOutOfBox = false;
            this.OnEndDrag(null);
        }
    }

    void StartDragging()
    {
        startParent = transform.parent;
        // Only a book whose grandparent is an inventory slot can be dragged; a book anywhere else
        // never starts a drag.
        slotInInventory = startParent.parent.GetComponent<UISlotInventory>();

        if (slotInInventory)
        {
            // If this is a slot in inventory, do normal logic :)
            dragAllowed = slotInInventory.PullItemOut();

            // Starting this off, allow dragging until further notic
            if (dragAllowed)
            {
                // PullItemOut fails when the stack is already zero, so an empty slot yields no
                // copy.
                itemBeingDragged = Instantiate(gameObject);
                // Remove the suffix (clone)
                itemBeingDragged.name = gameObject.name;
                // dragPrefab will be destroyed after dragging process ends.
                Destroy(itemBeingDragged.transform.FindChild("Background").gameObject);
                // The clone keeps only the picture; its root Image is made fully transparent
                // below.
                Destroy(itemBeingDragged.transform.FindChild("Frame").gameObject);
                itemBeingDragged.GetComponent<Image>().color = new Vector4(1, 1, 1, 0);

                // Let raycasts pass through the dragged copy
                itemBeingDragged.GetComponent<CanvasGroup>().blocksRaycasts = false;
                originalItem = gameObject;
                // Reparented under the scene object named DraggedItem, with its scale reset
                // because SetParent keeps world scale by default; it starts 5 units up and to the
                // right of the original.
                itemBeingDragged.transform.SetParent(GameObject.Find("DraggedItem").transform);
                draggedItmRectTransform = itemBeingDragged.GetComponent<RectTransform>();
                draggedItmRectTransform.localScale = Vector3.one;
                draggedItmRectTransform.position = gameObject.transform.position + 5 * new Vector3(1, 1, 0);

                // Make the icon show on topmost, put this here so the original item won't be on top.
                Canvas c = itemBeingDragged.AddComponent<Canvas>() as Canvas;
                c.overrideSorting = true;
                c.sortingOrder = 10000;


                // When dragging, turn the icon back visible
                itemBeingDragged.transform.FindChild("ItemPic").GetComponent<Image>().color = Vector4.one;
                // The picture colour was set back to white just above because PullItemOut greys
                // the original when the stack reaches zero, and the clone is made after that tint.
                itemBeingDragged.GetComponent<UIBookDragHandler>().isADraggedCopy = true;
                // Cleared here so that only a drop reported during this drag counts.
                dropSuccesful = false;
            }
        }
    }


    #region IBeginDragHandler implementation
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (theScrollRect == null) return;
        // Forwarded first so the list can still scroll even when a drag is pending.
        theScrollRect.OnBeginDrag(eventData);
        if (curHoldDuration < holdDurationUntilDragEnabled) return;
        if (tapSelectedBook) return;
    }
    #endregion

    #region IDragHandler implementation
    public void OnDrag(PointerEventData eventData)
    {
        if (theScrollRect == null) return;
        // No copy exists, so the motion scrolls the list instead.
        if(itemBeingDragged == null)
        {
            theScrollRect.OnDrag(eventData);
            isScrolling = true;
        }

        if (curHoldDuration < holdDurationUntilDragEnabled) return;
        if (!dragAllowed) return;
        // Moves the copy by the pointer's delta rather than to its position, which keeps the
        // 5-unit offset from StartDragging.
        draggedItmRectTransform.position += new Vector3(eventData.delta.x,  eventData.delta.y, 0);
    }
    #endregion

    #region IEndDragHandler implementation
    public void OnEndDrag(PointerEventData eventData)
    {
        if(theScrollRect == null) return;
        // eventData is null when this is called from Update or OnApplicationFocus, which have no
        // pointer data to pass on.
        if (eventData != null)
        {
            theScrollRect.OnEndDrag(eventData);
        }
        isScrolling = false;

        curHoldDuration = 0;
        holdDragPopupSFXPlayed = false;
        hasGoneOutOfBox = false;

        // Sanity check
        if (!dragAllowed) return;
        // Leaving early when no drag is live keeps the repeated per-frame calls from touching the
        // slot or destroying anything.
        dragAllowed = false;


        if (!dropSuccesful)
        {
            // If we haven't dropped where we should at, return the item to its original place
            if (slotInInventory != null)
            {
                // Returns the unit PullItemOut took, which also restores the item's colours and
                // plays the slot's bounce.
                slotInInventory.IncreaseQuantity(1);
            }
        }
        dropSuccesful = false;
        originalItem = null;
        Destroy(itemBeingDragged);
        itemBeingDragged = null;

        // Ending any drag or hold also clears the tap selection, without resetting its tint.
        tapSelectedBook = null;
    }
    #endregion

    public void SetSO(BaseObject pSOItem)
    {
        soBookItem = pSOItem as EquipmentItem;
    }

    public BaseObject GetSO()
    {
        return soBookItem;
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
        // A tap while a copy exists, or while the list is being scrolled, is ignored.
        if (itemBeingDragged) return;
        if (isScrolling) return;
        
        UIBookSlotEquipped slotEquipped = transform.parent.parent.GetComponent<UIBookSlotEquipped>();
        UISlotInventory slotInv = transform.parent.parent.GetComponent<UISlotInventory>();
        AudioClip clip = Resources.Load<AudioClip>("SFX/UI/SE69_UI_Select_Item&Button");
        SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(clip, Vector3.zero);
        // By default, the Sell Button is not shown
        inventoryMgr.ShowSellButton(false, null);
        // If this is a slot equiped, then we can toggle the Remove Button :)
        if (slotEquipped)
        {
            slotEquipped.ToggleRemoveButton();
        }
        if (slotInv)
        {
            // An emptied stack cannot be selected, and the right panel is not updated for it.
            if (slotInv.StackedQuantity == 0) return;


            GameObject touchedObject = gameObject;
            // Selection cycle: tapping a book with none selected selects it, tapping the same book
            // again deselects it, and tapping another moves the selection; the previous one is
            // reset to white first.
            if (tapSelectedBook == null)
            {
                tapSelectedBook = touchedObject;
            }
            else
            {

                tapSelectedBook.transform.FindChild("Background").GetComponent<Image>().color = Vector4.one;
                tapSelectedBook.transform.FindChild("ItemPic").GetComponent<Image>().color = Vector4.one;
                tapSelectedBook.transform.FindChild("Frame").GetComponent<Image>().color = Vector4.one;

                if (tapSelectedBook == touchedObject)
                {
                    tapSelectedBook = null;
                }
                else
                {
                    tapSelectedBook = touchedObject;
                }
            }

            EquipmentItem soTappedItem = null;
            // Highlight all empty slots in the inventory
            if (tapSelectedBook != null)
            {
                // The selected book is tinted orange, with colour values (1, 0.7, 0).
                tapSelectedBook.transform.FindChild("Background").GetComponent<Image>().color = new Vector4(1, 0.7f, 0, 1);
                tapSelectedBook.transform.FindChild("ItemPic").GetComponent<Image>().color = new Vector4(1, 0.7f, 0, 1);
                tapSelectedBook.transform.FindChild("Frame").GetComponent<Image>().color = new Vector4(1, 0.7f, 0, 1);
                UIBookDragHandler dragHandler = tapSelectedBook.GetComponent<UIBookDragHandler>();
                soTappedItem = dragHandler.soBookItem;
            }
            // Receives null after a deselect.
            inventoryMgr.HighlightAvailableBookSpot(soTappedItem);
            inventoryMgr.ShowSellButton(true, soBookItem);
        }
        inventoryMgr.ShowItemInfoOnRightPanel(this, soBookItem, false);
    }

    /// <summary>
    /// Losing focus mid-drag ends the drag, so the copy is destroyed and the unit is returned.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            OnEndDrag(null);
        }
    }
}
