/*
 * Shows one required item with the amount owned against the amount needed, a colour and a tick. It
 * raises events when its Toggle changes or when it becomes the EventSystem's selected object. The
 * owned count is read from the inventory only when Item is assigned, so the display is as current
 * as the last assignment.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Alriria.Core;

public class ItemRequirementHandler : MonoBehaviour
{
    public delegate void RequirementItemClickedDelegate(ItemRequirementHandler sender);
    public event RequirementItemClickedDelegate onRequirementItemClicked;
    public event RequirementItemClickedDelegate onHighlight;

    public Image itemImage;
    public Text itemAmount;
    public Image tickImage;

    Toggle toggle;

    ItemWithAmount item;
    bool isAdequate;
    bool isOnHighlighted;

    public ItemWithAmount Item
    {
        get
        {
            return item;
        }
        set
        {
            item = value;
            // A null item is stored, but the image, text and isAdequate keep their previous
            // values.
            if (item == null)
                return;
            itemImage.sprite = item.item.itemSprite;
            itemImage.color = Color.white;


            // Shows owned/needed. Owning 3 of 5 reads "3/5" in red with the tick hidden, and
            // owning 5 or more turns green and shows the tick.
            itemAmount.text = Singleton<InventoryController>.shared().GetItemQty(item.item).ToString() +
            "/" + item.qty.ToString();
            isAdequate = Singleton<InventoryController>.shared().GetItemQty(item.item) >= item.qty;
            itemAmount.color = isAdequate ? Color.green : Color.red;
            tickImage.gameObject.SetActive(isAdequate);
        }
    }

    public bool IsAdequate
    {
        get
        {
            return isAdequate;
        }
    }

    // Use this for initialization
    void Awake()
    {
        isAdequate = false;
        toggle = GetComponent<Toggle>();
        // Needs a Toggle on the same object. The listener fires on every change, on or off, and
        // ignores the value.
        toggle.onValueChanged.AddListener(OnRequirementItemClicked);
    }

    void OnRequirementItemClicked(bool value)
    {
        
        if (onRequirementItemClicked != null)
            onRequirementItemClicked(this);
    }

    private void Update()
    {
        // Fires onHighlight once when this object becomes selected. isOnHighlighted resets when
        // selection moves away, so the next selection fires again.
        if(EventSystem.current.currentSelectedGameObject == gameObject)
        {
            if (!isOnHighlighted)
            {
                isOnHighlighted = true;
                if (onHighlight != null)
                    onHighlight(this);
            }
        }else
        {
            isOnHighlighted = false;
        }
    }
}
