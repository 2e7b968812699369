/*
 * Connects an orb button to its orb data and to the inventory manager. A click plays the select
 * sound, sets up the sell button and shows the orb's details on the right panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Alriria.Core;

public class UIOrbTapHandler : MonoBehaviour, IUITouchHandler
{
	public OrbItem soOrb;
	public UIInventoryManager inventoryMgr;

	void Start ()
	{
	}

	public void SetSO(BaseObject pSOItem)
	{
		soOrb = pSOItem as OrbItem;
	}

	public BaseObject GetSO()
	{
		return soOrb;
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
		// When the grandparent has no UISlotInventory, the lookup yields null, so the sell button
		// hidden below stays hidden.
		UISlotInventory inventorySlot = transform.parent.parent.GetComponent<UISlotInventory>();

		AudioClip se = Resources.Load<AudioClip>("SFX/UI/SE69_UI_Select_Item&Button");
		AudioController.shared().PlayClipAtPoint(se, Vector3.zero);

		inventoryMgr.ShowSellButton(false, null);
		if (inventorySlot)
		{
			inventoryMgr.ShowSellButton(true, soOrb);
		}
		inventoryMgr.ShowItemInfoOnRightPanel(this, soOrb);
	}
}
