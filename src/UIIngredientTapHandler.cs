/*
 * Connects an ingredient button to its ingredient data and to the inventory manager. A click plays
 * the select sound, sets up the sell button and shows the ingredient's details on the right panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Alriria.Core;

public class UIIngredientTapHandler : MonoBehaviour, IUITouchHandler
{
	public IngredientItem soIngredientItem;
	public UIInventoryManager inventoryMgr;

	void Start () {
	}

	public void SetSO(BaseObject pSOItem)
	{
		// The as cast leaves soIngredientItem null when it is given any other item type.
		soIngredientItem = pSOItem as IngredientItem;
	}

	public BaseObject GetSO()
	{
		return soIngredientItem;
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

		// Hiding the sell button first means it stays hidden unless the grandparent holds an
		// inventory slot.
		inventoryMgr.ShowSellButton(false, null);
		if (inventorySlot)
		{
			inventoryMgr.ShowSellButton(true, soIngredientItem);
		}
		inventoryMgr.ShowItemInfoOnRightPanel(this, soIngredientItem);
	}
}
