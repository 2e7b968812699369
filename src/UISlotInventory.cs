/*
 * Holds the stack count of one inventory slot and keeps its counter text and item tint in step
 * with it. Drag handlers take units out with PullItemOut and give them back with IncreaseQuantity.
 * The item shown is the first child of the slot's Item child; its parts are greyed at zero and
 * restored to white with a bounce when the count rises.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UISlotInventory : MonoBehaviour
{
    /// <summary>
    /// Starts at 3 unless it is set in the inspector or through StackedQuantity; the setter does
    /// not refresh the counter text.
    /// </summary>
    [SerializeField]
    private int stackedQty = 3;
    private Transform itemTrans = null;
    private TextMeshProUGUI txtStackedQty = null;
    private Transform transStackCounter;
    private UIInventoryManager inventoryManager;

    /// <summary>
    /// Gets the item contained in the slot.
    /// </summary>
    /// <value>The item.</value>
    public GameObject item
    {
        get
        {
            if (ItemTransform && ItemTransform.childCount > 0)
            {
                // The item is the first child of Item; null when Item is missing or has no
                // children.
                return itemTrans.GetChild(0).gameObject;
            }

            return null;
        }
    }

    public Transform ItemTransform
    {
        get
        {
            // Looked up on first use, then cached.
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

    public int StackedQuantity
    {
        get
        {
            return stackedQty;
        }
        set
        {
            stackedQty = value;
        }
    }

    public TextMeshProUGUI TxtStackedQty
    {
        get
        {
            if (txtStackedQty == null)
            {
                transStackCounter = transform.FindChild("StackCtr");
                // Returns null when there is no StackCtr child, and retries the lookup on the next
                // read.
                if (!transStackCounter)
                {
                    return txtStackedQty;
                }

                txtStackedQty = transStackCounter.GetComponent<TextMeshProUGUI>();
            }

            return txtStackedQty;
        }
        set
        {
            txtStackedQty = value;
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    public bool PullItemOut(int decreasedAmount = 1)
    {
        // Only a positive count can be pulled from. With the default amount, 3 goes to 2 and
        // returns true, 1 goes to 0 and greys the item, and 0 returns false with no change.
        if (stackedQty > 0)
        {
            stackedQty -= decreasedAmount;
            TxtStackedQty.text = stackedQty.ToString();

            if (stackedQty == 0)
            {
                item.transform.FindChild("Background").GetComponent<Image>().color = new Vector4(0.5f, 0.5f, 0.5f, 1);
                item.transform.FindChild("ItemPic").GetComponent<Image>().color = new Vector4(0.5f, 0.5f, 0.5f, 1);
                item.transform.FindChild("Frame").GetComponent<Image>().color = new Vector4(0.5f, 0.5f, 0.5f, 1);
            }

            return true;
        }

        return false;
    }

    public void IncreaseQuantity(int qtyIncrease = 1)
    {
        // A slot with no item is left unchanged.
        if (!item)
        {
            return;
        }

        stackedQty += qtyIncrease;
        TxtStackedQty.text = stackedQty.ToString();
        item.transform.FindChild("Background").GetComponent<Image>().color = Vector4.one;
        item.transform.FindChild("ItemPic").GetComponent<Image>().color = Vector4.one;
        item.transform.FindChild("Frame").GetComponent<Image>().color = Vector4.one;

        // iTween drives the value from 1.4 to 1 over 0.25 seconds and calls
        // ScaleDownOriginalObject on this slot by name on each update, so the item briefly pops
        // larger and settles back.
        iTween.ValueTo(item,
            iTween.Hash(
                "from", 1.4f, 
                "to", 1f, 
                "time", 0.25f, 
                "onupdatetarget", gameObject, 
                "onupdate", "ScaleDownOriginalObject", 
                "easetype", iTween.EaseType.easeInOutBack)
            );
    }

    /// <summary>
    /// Scales the down original object.
    /// </summary>
    /// <param name="value">Value.</param>
    void ScaleDownOriginalObject(float value)
    {
        // Renaming this method would break the onupdate name passed to iTween.
        item.transform.localScale = Vector3.one * value;
    }
}
