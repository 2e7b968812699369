using UnityEngine;
using Alriria.Core;

/// <summary>
/// Tap handler for apparatus items; only shows info and the sell option, with no dragging.
/// </summary>
public class UIApparatusTapHandler : MonoBehaviour, IUITouchHandler
{
    public ApparatusItem soApparatusItem;
    public UIInventoryManager inventoryMgr;


    // Use this for initialization
    void Start()
    {

    }

    public void SetSO(BaseObject pSOItem)
    {
        soApparatusItem = pSOItem as ApparatusItem;
    }

    public BaseObject GetSO()
    {
        return soApparatusItem;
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
        // The slot component sits two levels up (slot, then its "Item" holder).
        UISlotInventory slotInv = transform.parent.parent.GetComponent<UISlotInventory>();
        AudioClip clip = Resources.Load<AudioClip>("SFX/UI/SE69_UI_Select_Item&Button");
        SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(clip, Vector3.zero);
        // By default, the Sell Button is not shown
        inventoryMgr.ShowSellButton(false, null);
        // If this is indeed a slot in the inventory, then do normal showing :)
        if (slotInv)
        {
            // Selling is offered only from an inventory slot, not from other places this icon may
            // appear.
            inventoryMgr.ShowSellButton(true, soApparatusItem);
        }
        inventoryMgr.ShowItemInfoOnRightPanel(this, soApparatusItem, false);
    }

}
