/*
 * Reacts to a tap on a shop item. It keeps the item and shop manager handed in through the
 * touch-handler interface, and on a tap plays a select sound, then updates the buy button and the
 * item details.
 */
using Alriria.Core;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIItemTapHandler : MonoBehaviour, IUITouchHandler {

	public SOItem soItem;

	public UIShopManager inventoryMgr;

	// Use this for initialization
	void Start () {

	}

	public void SetSO(BaseObject pSOItem)
	{
		soItem = pSOItem as SOItem;
	}

	public BaseObject GetSO()
	{
		return soItem;
	}

	public void SetUIManager(IUIManager uiManager)
	{
		inventoryMgr = uiManager as UIShopManager;
	}

	public IUIManager GetUIManager()
	{
		return inventoryMgr;
	}

	public void RespondToClick()
	{
		UISlotInventory uiSlotInventory = transform.parent.parent.GetComponent<UISlotInventory>();

		AudioClip audioClip = Resources.Load<AudioClip>("SFX/UI/SE69_UI_Select_Item&Button");
        if(AudioController.shared() != null)
            AudioController.shared().PlayClipAtPoint(audioClip, Vector3.zero);

		// The buy button is hidden first, so a tap with no slot two levels up leaves it hidden;
		// when a slot exists, the button is shown again for this item.
		inventoryMgr.ShowBuyButton(false, null, uiSlotInventory);
		if(uiSlotInventory)
			inventoryMgr.ShowBuyButton(true, soItem, uiSlotInventory);
		inventoryMgr.UpdateInformation(this, soItem);
	}
}
