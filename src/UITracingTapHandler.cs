/*
 * Handles a tap on one apparatus slot in the tracing menu. The manager gives this handler its item
 * and a reference to itself. On click, the handler plays a select sound, updates the trace button,
 * and asks the manager to fill the right pane.
 */
using UnityEngine;
using Alriria.Core;

public class UITracingTapHandler : MonoBehaviour, IUITouchHandler
{
    public ApparatusItem soApparatus;
    public UIApparatusTracingManager inventoryMgr;

    void Start () 
    {
    }

    #region IUITouchHandler Methods
    public void SetSO(BaseObject pSOItem)
    {
        soApparatus = pSOItem as ApparatusItem;
    }

    public BaseObject GetSO()
    {
        return soApparatus;
    }

    public void SetUIManager(IUIManager uiManager)
    {
        inventoryMgr = uiManager as UIApparatusTracingManager;
    }

    public IUIManager GetUIManager()
    {
        return inventoryMgr;
    }

    public void RespondToClick()
    {
        UISlotInventory uiInvSlot = this.transform.parent.parent.GetComponent<UISlotInventory>();

        AudioClip show = Resources.Load<AudioClip>("SFX/UI/SE69_UI_Select_Item&Button");
        SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(show, Vector3.zero);

        // Hiding first clears the supplier's item. The button is shown again only when a
        // UISlotInventory is found two levels up.
        inventoryMgr.ShowTraceButton(false, null, uiInvSlot);
        if (uiInvSlot)
        {
            inventoryMgr.ShowTraceButton(true, soApparatus, uiInvSlot);
        }

        inventoryMgr.UpdateInformation(this, soApparatus);
    }

    #endregion
}
