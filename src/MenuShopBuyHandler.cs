/*
 * Runs the buy side of a shop. The distinct categories in shopItem.itemList become tabs, and each
 * tab lists the items of that category at their buy price. Pressing Buy opens a payment popup with
 * a quantity stepper and the count already owned. Confirming the popup passes the chosen item and
 * quantity to the ItemSupplier on the same GameObject. Selecting an entry sets the equipment that
 * the player status viewer compares, and playerWeapon shows the weapon of the "Roub" member.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MenuShopBuyHandler : BaseMenuHandler
{
	public SOShopItems shopItem;
	public GameObject tabController;
	public GameObject playerStatus;
	public GameObject popUpPrefab;
	public GameObject playerWeapon;
	/// <summary>
	/// Tab order: tab index i maps to tabCategory[i].
	/// </summary>
	private List<InventoryItemType> tabCategory;
	private GameObject popUpPaymentPanel;
	/// <summary>
	/// Item shown in the open popup, read when the purchase is confirmed.
	/// </summary>
	private SOItem selectedItem;
	/// <summary>
	/// Taken from the same GameObject in Start; HandleOnConfirmed needs it.
	/// </summary>
	private ItemSupplier itemSupplier;

	void Start() {
		infoObject = null;
		popUpPaymentPanel = null;
		tabController.GetComponent<TabController> ().OnTabClicked += OnTabClicked;
		itemSupplier = this.GetComponent<ItemSupplier> ();
		ShopBuyItem ();
	}
	/// <summary>
	/// Rebuilds the tabs from shopItem, opens the first tab and refreshes the weapon image.
	/// </summary>
	public void ShopBuyItem(){
		tabCategory = SplitItemCategories(shopItem.itemList);
		tabController.GetComponent<TabController> ().LoadTab (tabCategory);
		tabController.GetComponent<TabController> ().ToogleTab (0);

		EquipItem (((PlayerCreatureModel)PartyManager.shared().GetMemberStatistic("Roub")).Weapon);
	}
	private void OnTabClicked(int idx)
	{
		// idx must fall within tabCategory, which is the same list LoadTab received.
		GameObject[] items = LoadShopItems(shopItem.itemList, tabCategory[idx]);
		container.GetComponent<ContainerViewer>().ClearContent();
		container.GetComponent<ContainerViewer>().AddContent(items);
		container.GetComponent<ContainerViewer>().UpdateContainerSize();
	}
	/// <summary>
	/// Keeps list order and adds only items whose category equals type, each priced at its buy
	/// price.
	/// </summary>
	private GameObject[] LoadShopItems(List<SOItem> soitems, InventoryItemType type)
	{
		List<GameObject> objs = new List<GameObject> ();

		foreach (SOItem item in soitems)
		{
			if (item.itemCategory == type) {
				GameObject obj = CreateContentObjectWithButtonHandler (contentPrefab);
				obj.GetComponent<ShopItemContentViewer> ().SetItem (item);
				obj.GetComponent<ShopItemContentViewer> ().SetShopType (ShopType.Buy);
				obj.GetComponent<ShopItemContentViewer> ().SetPrice (item.itemPrice.buyPrice);
				objs.Add (obj);
			}
		}
		return objs.ToArray();
	}
	/// <summary>
	/// Returns distinct categories in the order first seen; for example, Weapon, Potion, Weapon
	/// gives [Weapon, Potion].
	/// </summary>
	private List<InventoryItemType> SplitItemCategories(List<SOItem> items)
	{
		List<InventoryItemType> retVal = new List<InventoryItemType> ();

		foreach (SOItem item in items) {
			if (!retVal.Contains (item.itemCategory)) {
				retVal.Add (item.itemCategory);
			}
		}

		return retVal;
	}

	protected override void HandleOnHold(GameObject sender)
	{
		if (infoObject == null) {
			infoObject = CreateInfoPanelShowBasedOnSenderPosition(contentInfoPrefab, sender);

			infoObject.GetComponent<RectTransform>().SetParent(this.GetComponent<RectTransform>(), false);
			infoObject.GetComponent<ItemInfoPanel>().SetItem(sender.GetComponent<InventoryContentViewer>().item.SOItem);
		}
	}

	protected override void HandleOnContentButtonClick(GameObject sender, ItemButtonType buttonType)
	{
		switch (buttonType) {
		case ItemButtonType.Buy:
			{
				BuyItem (sender.GetComponent<ShopItemContentViewer> ().item.SOItem);
				break;
			}
		}
	}

	/// <summary>
	/// A selected equipment item that differs from the current weapon is offered for comparison.
	/// Selecting the current weapon itself gives null. A non-equipment selection or a deselection
	/// falls back to the current weapon.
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
	/// Opens at most one popup; a Buy press while one is held is ignored.
	/// </summary>
	private void BuyItem(SOItem item)
	{
		//Pop up panel
		if (popUpPaymentPanel == null) {
			string detail = "How much item that you want buy?";

			popUpPaymentPanel = Instantiate (popUpPrefab) as GameObject;
			popUpPaymentPanel.GetComponent<RectTransform> ().SetParent (this.GetComponent<RectTransform> (), false);

			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().OnConfirmed += HandleOnConfirmed;
			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().SetPrice (item.itemPrice.buyPrice);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().SetDetailText (detail);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().SetButtonType (ItemButtonType.Buy);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().ShowNumberStepper (true);
			// Shows how many of this item the player already owns, as reported by
			// InventoryController.
			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().SetOwnedValue (InventoryController.shared().GetItemQty(item));

			this.selectedItem = item;
		}
	}
	/// <summary>
	/// itemQuantity is the stepper value; the item and amount fields on the supplier must both be
	/// set before BuyItem runs.
	/// </summary>
	private void HandleOnConfirmed(GameObject sender, int itemQuantity)
	{
		sender.GetComponent<PopupPaymentHandler>().Destroy();

		itemSupplier.item = selectedItem;
		itemSupplier.amount = itemQuantity;
		itemSupplier.BuyItem ();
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
