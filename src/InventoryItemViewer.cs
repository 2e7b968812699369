/*
 * Builds a grid of item entries for one item category from the shared inventory, shows the chosen
 * item's details, and runs a drag ghost. InitItems clears the detail pane and rebuilds the grid.
 * Every stack with a positive quantity, a non-null SOItem and a matching itemCategory becomes an
 * itemPrefab instance, and its handler's events are routed back here. Showing an item fills
 * itemDetail and stores its handler in currentHandler, which the detail pane's button passes on
 * through onButtonClicked. Dragging creates one ghost copy that follows the clamped pointer and is
 * destroyed when the drag ends, and onBeginDrag, onDragged and onEndDrag are relayed to listeners
 * along the way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Alriria.Core;
using UnityEngine.UI;
using SmartLocalization;


public class InventoryItemViewer : MonoBehaviour
{

    public delegate void InventoryItemViewerDelegateWithEventData(InventoryItemViewer sender, PointerEventData eventData);
    public delegate void InventoryItemViewerDelegateWithItem(InventoryItemViewer sender,InventoryItemHandler item);

    public InventoryItemViewerDelegateWithEventData onBeginDrag;
    public InventoryItemViewerDelegateWithEventData onDragged;
    public InventoryItemViewerDelegateWithEventData onEndDrag;
    public InventoryItemViewerDelegateWithItem onItemSelected;
    public InventoryItemViewerDelegateWithItem onButtonClicked;

    public GameObject itemPrefab;
    public InventoryItemDetailViewer itemDetail;
    public InventoryItemType itemCategory;

    public GameObject draggedItem;

    /// <summary>
    /// Grid entries made by LoadAllItems. RemoveAllItems destroys exactly these, so the drag ghost,
    /// which is never added here, is not affected.
    /// </summary>
    private List<GameObject> itemObjects = new List<GameObject>();
    /// <summary>
    /// The handler last shown by ShowItemDetail. The detail pane's button passes it on, so it stays
    /// null until some item has been shown.
    /// </summary>
    private InventoryItemHandler currentHandler;

	// Use this for initialization
	void Awake ()
    {
        // A missing prefab is only logged, and Awake carries on.
        if (itemPrefab == null)
        {
            Debug.LogError("Item prefab has not been assigned");
        }
        // Subscribed once here, the detail button forwards whichever handler ShowItemDetail stored
        // last.
        itemDetail.onButtonClicked += (InventoryItemDetailViewer sender) =>
        {
            if(onButtonClicked != null)
            {
                onButtonClicked(this,currentHandler);
            }
            
        };
    }

    public void InitItems()
    {
        // The detail pane is cleared first, and old entries are removed before new ones load, so
        // itemObjects never mixes old objects with new ones.
        itemDetail.Reset();
        RemoveAllItems();
        LoadAllItems();
    }
    public void RemoveAllItems()
    {
        foreach(GameObject item in itemObjects)
        {
            // Unity destroys these at the end of the frame, but the list is cleared right away so
            // they are not tracked twice.
            Destroy(item);
        }
        itemObjects.Clear();

    }
    private void LoadAllItems()
    {
        // A stack is skipped when it is empty, when it has no SOItem (checked before its category
        // is read), or when it belongs to another category.
        foreach (InventoryItem inventoryItem in Singleton<InventoryController>.shared().AllItems)
        {
            
            if (inventoryItem.quantity <= 0)
                continue;
            if (inventoryItem.SOItem == null)
                continue;
            if(inventoryItem.SOItem.itemCategory != itemCategory)
                continue;
           
            GameObject item = createItem(inventoryItem.SOItem);
            InventoryItemHandler ih = item.GetComponent<InventoryItemHandler>();

            ih.Item = inventoryItem.SOItem;
            ih.ItemSprite = inventoryItem.SOItem.itemSprite;
            ih.Quantity = inventoryItem.quantity;
            ih.showItemDetail += ShowItemDetail;
            ih.onButtonClicked += OnButtonClicked;

            ih.onBeginDrag += onItemDragBegin;
            ih.onEndDrag += onItemDragEnd;
            ih.onDragged += onItemDragged;

            // Sharing this object's ToggleGroup keeps at most one entry toggled on. It expects a
            // ToggleGroup on this object.
            ih.Toggle.group = GetComponent<ToggleGroup>();
            itemObjects.Add(item);

        }

        // Height assumes five entries per 100-unit row, with at least five rows. For example, 12
        // items give ceil(2.4)=3 rows, raised to 5, so the height is 500, while 31 items give 7
        // rows and a height of 700.
        float itemPrefabHeight = 100f;
        int minRow = 5;
        int itemRow = Mathf.Max(minRow, Mathf.CeilToInt(itemObjects.Count / 5f));
        GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, itemPrefabHeight * itemRow);

    }

    private void onItemDragBegin(InventoryItemHandler sender, PointerEventData eventData)
    {
        // A second begin while a ghost already exists is ignored, so only one ghost exists at a
        // time.
        if(!draggedItem)    //pick an item
        {
            // The ghost is parented to the enclosing InventoryItemBoxHandler instead of this grid,
            // so it is never counted in itemObjects or in the grid's sizing.
            draggedItem = createGhostItem(sender.Item);
            draggedItem.GetComponent<InventoryItemHandler>().Item = sender.Item;
            draggedItem.GetComponent<InventoryItemHandler>().ItemSprite = sender.Item.itemSprite;
            if(onBeginDrag != null)
            {
                onBeginDrag(this, eventData);
            }

        }

    }
    private void onItemDragged(InventoryItemHandler sender, PointerEventData eventData)
    {
        if(draggedItem)
        {
            // A centred pivot puts the middle of the ghost under the pointer.
            draggedItem.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            // The clamped position is written back into eventData, so onDragged listeners see the
            // same position as the ghost.
            eventData.position = ClampToWindow(eventData);
            draggedItem.GetComponent<RectTransform>().position = eventData.position;
            
            if(onDragged != null)
            {
                onDragged(this, eventData);
            }
        }
        

    }
    private void onItemDragEnd(InventoryItemHandler sender, PointerEventData eventData)
    {
        
        if(draggedItem)
        {
            // Listeners run before the ghost is destroyed, so they can still read draggedItem
            // during onEndDrag.
            if(onEndDrag != null)
            {
                onEndDrag(this, eventData);
            }
            
            Destroy(draggedItem);
            draggedItem = null;

        }
    }
    void OnButtonClicked(InventoryItemHandler sender)
    {
        if (onButtonClicked != null)
            onButtonClicked(this, sender);
    }
    void ShowItemDetail(InventoryItemHandler sender)
    {
        
        // A null sender only clears the pane and returns before currentHandler or onItemSelected
        // are touched.
        if(sender == null)
        {
            itemDetail.Reset();
            return;
        }
        itemDetail.Item = sender.Item;
        itemDetail.itemImage.sprite = sender.itemSprite.sprite;
        itemDetail.itemImage.color = Color.white;
        itemDetail.itemName.text = LanguageManager.Instance.GetTextValue(sender.Item.objectID);
        itemDetail.itemDescription.text = LanguageManager.Instance.GetTextValue( sender.Item.itemDescriptionKey );

        // The button label depends on the item's runtime type, and any other item type gets an
        // empty label.
        string txt = string.Empty;
        if(sender.Item is PotionItem)
        {
            txt = "USE";
            
        }
        else if(sender.Item is EquipmentItem)
        {
            txt = "Equip";
        }
        itemDetail.SetTextForButton(txt);

        // The handler is stored before onItemSelected fires, so both listeners and later
        // detail-button clicks see it.
        currentHandler = sender;
        if (onItemSelected != null)
            onItemSelected(this, sender);
    }
    private GameObject createGhostItem(SOItem pSOItem)
    {
        GameObject item = GameObject.Instantiate(itemPrefab);
        item.GetComponent<RectTransform>().SetParent(GetComponentInParent<InventoryItemBoxHandler>().GetComponent<RectTransform>(), false);
        return item;
    }


    private GameObject createItem(SOItem pSOItem)
    {
        GameObject item = GameObject.Instantiate(itemPrefab);
        item.GetComponent<RectTransform>().SetParent( GetComponent<RectTransform>(), false);
        return item;
    }

    /// <summary>
    /// Clamps the pointer between the canvas's world corners, where index 0 is bottom-left and
    /// index 2 is top-right. With corners (0,0) and (1920,1080), a pointer at (2000,-5) becomes
    /// (1920,0).
    /// </summary>
    Vector2 ClampToWindow(PointerEventData data)
    {
        Vector2 rawPointerPosition = data.position;
        Vector3[] canvasCorners = new Vector3[4];
        GetComponentInParent<Canvas>().GetComponent<RectTransform>().GetWorldCorners(canvasCorners);

        float clampedX = Mathf.Clamp(rawPointerPosition.x, canvasCorners[0].x, canvasCorners[2].x);
        float clampedY = Mathf.Clamp(rawPointerPosition.y, canvasCorners[0].y, canvasCorners[2].y);

        Vector2 newPointerPosition = new Vector2(clampedX, clampedY);
        return newPointerPosition;
    }
}
