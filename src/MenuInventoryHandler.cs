/*
 * Shows inventory items by category tab and lets the player equip, unequip or use them for the
 * party member "Roub". OnTabClicked fills the container from the matching InventoryController
 * category. Button clicks change the weapon or consume a potion, then refresh the clicked row and
 * every row's status. Selecting a row sets the item the player status view shows as
 * ItemToEquipped, and EquipItem keeps the weapon image in step with the equipped weapon.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Alriria.Core;
using Alriria.Core.Data;

public class MenuInventoryHandler : BaseMenuHandler {

	public GameObject tabController;
	public GameObject playerStatus;
	public GameObject playerWeapon;

	/// <summary>
	/// Never assigned here, so Start opens tab 0.
	/// </summary>
	private int currentTabIdx;

	// Use this for initialization
	void Start () {
		infoObject = null;
		tabController.GetComponent<TabController>().OnTabClicked += new TabController.TabControllerDelegate(OnTabClicked);
		tabController.GetComponent<TabController>().ToogleTab(currentTabIdx);
		// Applies the current weapon once so the weapon image matches it when the menu opens.
		EquipItem((Singleton<PartyManager>.shared().GetMemberStatistic("Roub") as PlayerCreatureModel).Weapon);
	}

	private void OnTabClicked (int idx){
		List<InventoryItem> items = new List<InventoryItem>();
		// Indices outside 0 to 3 keep the empty list, which leaves the container cleared.
		switch (idx){
			case 0 : items = Singleton<InventoryController>.shared().CategoryBookItems; 		break;
			case 1 : items = Singleton<InventoryController>.shared().CategoryItemItems; 		break;
			case 2 : items = Singleton<InventoryController>.shared().CategoryKeyItemItems; 		break;
			case 3 : items = Singleton<InventoryController>.shared().CategoryApparatusItems; 	break;
		}
		GameObject[] contents = LoadItems(items);
		container.GetComponent<ContainerViewer>().ClearContent();
		container.GetComponent<ContainerViewer>().AddContent(contents);
		container.GetComponent<ContainerViewer>().UpdateContainerSize();
	}

	GameObject[] LoadItems (List<InventoryItem> inventoryItems){
		List<GameObject> result = new List<GameObject>();
		foreach (InventoryItem inv in inventoryItems){
			// Rows with a quantity of zero or less, or with no item data, are left out.
			if (inv.quantity>0 && inv.SOItem != null){
				GameObject contentobj = CreateContentObjectWithButtonHandler(contentPrefab);
				contentobj.GetComponent<InventoryContentViewer>().SetItem(inv);
				result.Add(contentobj);
			}
		}
		return result.ToArray();
	}

	protected override void HandleOnContentButtonClick (GameObject sender, ItemButtonType buttonType) {
		SOItem item = sender.GetComponent<InventoryContentViewer>().item.SOItem;
		switch (buttonType){
			// Equip and Use cast directly, so the row's item must be an EquipmentItem or a
			// PotionItem. Unequip clears the weapon.
			case ItemButtonType.Equip : 	EquipItem((EquipmentItem)item);	break;
			case ItemButtonType.Unequip : 	EquipItem(null);				break;
			case ItemButtonType.Use : 		ConsumeItem((PotionItem)item);	break;
		}
		
		sender.GetComponent<InventoryContentViewer>().CheckItemButton(true);
		sender.GetComponent<InventoryContentViewer>().Refresh();
		// Every row rechecks its status after the change, not only the clicked row.
		UpdateAllItemsStatus();
	}

	void UpdateAllItemsStatus () {
		foreach (GameObject obj in container.GetComponent<ContainerViewer>().contents){
			obj.GetComponent<InventoryContentViewer>().CheckItemStatus();
		}
	}

	protected override void HandleOnClick (GameObject sender, bool isSelected) {
		if (isSelected){
			InventoryItem i = sender.GetComponent<InventoryContentViewer>().item;
			if (i.SOItem is EquipmentItem){
				// Picking equipment other than the current weapon sets it as ItemToEquipped;
				// picking the current weapon sets null.
				if ((Singleton<PartyManager>.shared().GetMemberStatistic("Roub") as PlayerCreatureModel).Weapon != (EquipmentItem)i.SOItem){
					playerStatus.GetComponent<PlayerStatusViewer>().ItemToEquipped = (EquipmentItem)i.SOItem;
				} else {
					playerStatus.GetComponent<PlayerStatusViewer>().ItemToEquipped = null;
				}
			} else {
				// Selecting a non-equipment item, or deselecting, falls back to the current
				// weapon.
				playerStatus.GetComponent<PlayerStatusViewer>().ItemToEquipped = (Singleton<PartyManager>.shared().GetMemberStatistic("Roub") as PlayerCreatureModel).Weapon;
			}
		} else {
			playerStatus.GetComponent<PlayerStatusViewer>().ItemToEquipped = (Singleton<PartyManager>.shared().GetMemberStatistic("Roub") as PlayerCreatureModel).Weapon;
		}
	}

	protected override void HandleOnHold (GameObject sender) {
		if (infoObject == null){
			infoObject = CreateInfoPanelShowBasedOnSenderPosition(contentInfoPrefab, sender);
			infoObject.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(),false);
			infoObject.GetComponent<ItemInfoPanel>().SetItem(sender.GetComponent<InventoryContentViewer>().item.SOItem);
		}
	}

	public void EquipItem (EquipmentItem item) {
		(Singleton<PartyManager>.shared().GetMemberStatistic("Roub") as PlayerCreatureModel).Weapon = item;
		// A null item hides the image with a clear color and no sprite.
		playerWeapon.GetComponent<Image>().color = (item != null)? Color.white : Color.clear;
		playerWeapon.GetComponent<Image>().sprite = (item != null)? item.itemSprite : null;
	}

	public void ConsumeItem (PotionItem item) {
		// One potion is removed from the inventory before Roub consumes it.
		Singleton<InventoryController>.shared().RemoveItem(item, 1, false);
		Singleton<PartyManager>.shared().GetMemberStatistic("Roub").Consume(item);
	}

}
