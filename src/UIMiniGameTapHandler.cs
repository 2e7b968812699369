/*
 * Lets a mini-game item respond to taps inside the pot-making UI. SetSO and SetUIManager store the
 * item asset and the manager, and each getter hands back those same stored references. On a click,
 * the manager is asked to show the craft button only for items whose grandparent has a
 * UISlotInventory, and then to update its item display.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIMiniGameTapHandler : MonoBehaviour, IUITouchHandler
{
    public SOMiniGame soMiniGameItem;
    public UIPotMakingManager inventoryMgr;

    void Start()
    {
    }

    public void SetSO(BaseObject pSOItem)
    {
                soMiniGameItem = pSOItem as SOMiniGame;
    }
    public BaseObject GetSO()
    {
                return soMiniGameItem;
    }
    public void SetUIManager(IUIManager uiManager)
    {
         inventoryMgr = uiManager as UIPotMakingManager;
    }
    public IUIManager GetUIManager()
    {
         return inventoryMgr;
    }
    public void RespondToClick()
    {
        // activate craft/mix button
        UISlotInventory slotIsInv = transform.parent.parent.GetComponent<UISlotInventory>();
        // The craft button is always hidden first, so a tap on an item outside an inventory slot
        // leaves it hidden. A tap inside an inventory slot shows it again, bound to this item.
        inventoryMgr.ShowCraftButton(false, null);
        if (slotIsInv)
        {
            inventoryMgr.ShowCraftButton(true, soMiniGameItem);
        }

        // update item UI
        inventoryMgr.UpdateInformation(this, soMiniGameItem);
    }
}
