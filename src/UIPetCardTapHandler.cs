/*
 * Connects a pet card button to its card data and to the inventory manager. A click plays the
 * select sound, sets up the sell button and shows the card's details on the right panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Alriria.Core;

public class UIPetCardTapHandler : MonoBehaviour, IUITouchHandler
{
	public CardItem soCard;
	public UIInventoryManager inventoryMgr;

	void Start () {
	}

	public void SetSO(BaseObject pSOItem)
	{
		// A non-CardItem argument leaves soCard null through the as cast, so later clicks pass
		// null to the manager.
		soCard = pSOItem as CardItem;
	}

	public BaseObject GetSO()
	{
		return soCard;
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
		UISlotInventory inventorySlot = transform.parent.parent.GetComponent<UISlotInventory>();

		AudioClip se = Resources.Load<AudioClip>("SFX/UI/SE69_UI_Select_Item&Button");
		AudioController.shared().PlayClipAtPoint(se, Vector3.zero);

		inventoryMgr.ShowSellButton(false, null);
		if (inventorySlot)
		{
			inventoryMgr.ShowSellButton(true, soCard);
		}
		inventoryMgr.ShowItemInfoOnRightPanel(this, soCard);
	}
}
