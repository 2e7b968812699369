/*
 * Runs the sell side of a shop over the player's tradeable inventory items. Their distinct
 * categories become tabs, and each tab lists the items of that category at their sell price. When
 * there is nothing tradeable, no tabs are loaded and a message is shown instead. Pressing Sell
 * opens a payment popup whose stepper runs from 1 to the owned quantity. Confirming it passes the
 * item and quantity to the ItemSupplier and refreshes the entry that started the sale. Selecting
 * an entry sets the status viewer's comparison item, following the same rules as the buy menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Alriria.Core;

public class MenuShopSellHandler : BaseMenuHandler
{
	public GameObject tabController;
	public GameObject popUpPrefab;
	public GameObject playerStatus;
	public GameObject playerWeapon;
	/// <summary>
	/// Activated only when there are no categories to sell.
	/// </summary>
	public GameObject noItemTextObject;
	private List<InventoryItemType> tabCategories;
	private GameObject popUpPaymentPanel;
	private ItemSupplier itemSupplier;
	private SOItem selectedItem;
	/// <summary>
	/// The entry whose Sell button was pressed, refreshed after the sale.
	/// </summary>
	private GameObject selectedObject;

	void Start() {
		infoObject = null;
		popUpPaymentPanel = null;
		tabController.GetComponent<TabController> ().OnTabClicked += OnTabClicked;
		itemSupplier = this.GetComponent<ItemSupplier> ();
		ShopSellItem ();
	}
	public void ShopSellItem(){
		// Tabs reflect TradeableItems at this call, while OnTabClicked reads it again, so each
		// list reflects the inventory at the time of the click.
		tabCategories = SplitItemCategories(InventoryController.shared().TradeableItems);
		// With zero categories no tab is toggled, so OnTabClicked never indexes the empty list.
		if (tabCategories.Count > 0) {
			tabController.GetComponent<TabController> ().LoadTab (tabCategories);
			tabController.GetComponent<TabController> ().ToogleTab (0);
		}
		else {
			noItemTextObject.SetActive(true);
			noItemTextObject.GetComponent<Text>().text = "You don't have anything to sell currently";
		}

		EquipItem (((PlayerCreatureModel)PartyManager.shared().GetMemberStatistic("Roub")).Weapon);
	}
	/// <summary>
	/// Returns the distinct categories of each item's SOItem, in the order first seen.
	/// </summary>
	private List<InventoryItemType> SplitItemCategories(List<InventoryItem> items)
	{
		List<InventoryItemType> retVal = new List<InventoryItemType> ();

		foreach (InventoryItem item in items) {
			if (!retVal.Contains (item.SOItem.itemCategory)) {
				retVal.Add (item.SOItem.itemCategory);
			}
		}

		return retVal;
	}
	private void OnTabClicked(int idx)
	{
		GameObject[] items = LoadItems(InventoryController.shared().TradeableItems, tabCategories[idx]);
		container.GetComponent<ContainerViewer>().ClearContent();
		container.GetComponent<ContainerViewer>().AddContent(items);
		container.GetComponent<ContainerViewer>().UpdateContainerSize();
	}
	/// <summary>
	/// Entries receive the InventoryItem itself rather than its SOItem, priced at its sell price.
	/// </summary>
	private GameObject[] LoadItems(List<InventoryItem> soitems, InventoryItemType type)
	{
		List<GameObject> objs = new List<GameObject> ();

		foreach (InventoryItem item in soitems)
		{
			if (item.SOItem.itemCategory == type) {
				GameObject obj = CreateContentObjectWithButtonHandler(contentPrefab);
				obj.GetComponent<ShopItemContentViewer> ().SetItem (item);
				obj.GetComponent<ShopItemContentViewer>().SetShopType(ShopType.Sell);
				obj.GetComponent<ShopItemContentViewer> ().SetPrice (item.SOItem.itemPrice.sellPrice);
				objs.Add (obj);
			}
		}
		return objs.ToArray();
	}

	protected override void HandleOnHold(GameObject sender)
	{
		if (infoObject == null) {
			infoObject = CreateInfoPanelShowBasedOnSenderPosition(contentInfoPrefab, sender);

			infoObject.GetComponent<RectTransform>().SetParent(this.GetComponent<RectTransform>(), false);
			infoObject.GetComponent<ItemInfoPanel>().SetItem(sender.GetComponent<ShopItemContentViewer>().item.SOItem);
		}
	}

	/// <summary>
	/// Records the pressed entry so that HandleOnConfirmed can refresh it.
	/// </summary>
	protected override void HandleOnContentButtonClick(GameObject sender, ItemButtonType buttonType)
	{
		switch (buttonType) {
		case ItemButtonType.Sell:
			{
				SellItem (sender.GetComponent<ShopItemContentViewer> ().item.SOItem);
				selectedObject = sender;
				break;
			}
		}
	}

	/// <summary>
	/// A selected equipment item that differs from the current weapon is offered for comparison,
	/// and selecting the current weapon gives null. Anything else, including a deselection, falls
	/// back to the current weapon.
	/// </summary>
	protected override void HandleOnClick (GameObject sender, bool isSelected)
	{
		if (isSelected) {
			InventoryItem item = sender.GetComponent<ShopItemContentViewer> ().item;
			if (item.SOItem is EquipmentItem) {
				if(((PlayerCreatureModel)PartyManager.shared().GetMemberStatistic("Roub")).Weapon != (EquipmentItem)(item.SOItem))
				{
					playerStatus.GetComponent<PlayerStatusViewer>().ItemToEquipped = (EquipmentItem)(item.SOItem);
				}
				else
				{
					playerStatus.GetComponent<PlayerStatusViewer>().ItemToEquipped = null;
				}

			} else {
				playerStatus.GetComponent<PlayerStatusViewer>().ItemToEquipped = ((PlayerCreatureModel)PartyManager.shared().GetMemberStatistic("Roub")).Weapon;
			}
		} else {
			playerStatus.GetComponent<PlayerStatusViewer>().ItemToEquipped = ((PlayerCreatureModel)PartyManager.shared().GetMemberStatistic("Roub")).Weapon;
		}
	}

	/// <summary>
	/// The stepper runs from 1 to the owned quantity, so owning 5 allows 1 through 5; the same
	/// count is shown as the owned value. A press while a popup is held is ignored.
	/// </summary>
	private void SellItem(SOItem item)
	{
		//Pop up panel
		if (popUpPaymentPanel == null) {
			string detail = "How much item that you want buy?";

			popUpPaymentPanel = Instantiate (popUpPrefab) as GameObject;
			popUpPaymentPanel.GetComponent<RectTransform> ().SetParent (this.GetComponent<RectTransform> (), false);

			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().OnConfirmed += HandleOnConfirmed;
			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().SetPrice (item.itemPrice.sellPrice);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().SetDetailText (detail);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().SetButtonType (ItemButtonType.Sell);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().ShowNumberStepper (true);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().SetNumberStepperThreshold(1, InventoryController.shared().GetItemQty(item));
			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().SetOwnedValue (InventoryController.shared().GetItemQty(item));

			this.selectedItem = item;
		}
	}
	/// <summary>
	/// The supplier's item and amount fields are set before SellItem runs, and the entry is
	/// refreshed after it so that it reflects the sale.
	/// </summary>
	private void HandleOnConfirmed(GameObject sender, int itemQuantity)
	{
		sender.GetComponent<PopupPaymentHandler>().Destroy();

		itemSupplier.item = selectedItem;
		itemSupplier.amount = itemQuantity;
		itemSupplier.SellItem ();

		selectedObject.GetComponent<ShopItemContentViewer>().Refresh ();
	}

	/// <summary>
	/// Stores the weapon on "Roub" and shows its sprite; a null item makes the image transparent
	/// and clears its sprite.
	/// </summary>
	public void EquipItem(EquipmentItem item)
	{
		((PlayerCreatureModel)PartyManager.shared().GetMemberStatistic("Roub")).Weapon = item;
		playerWeapon.GetComponent<Image> ().color = item != null ? Color.white : Color.clear;
		playerWeapon.GetComponent<Image> ().sprite = item != null ? item.itemSprite : null;
	}
}
