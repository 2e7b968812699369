using UnityEngine;
using UnityEngine.UI;
using Alriria.Core;

/// <summary>
/// Inventory entry that shows quantity, an action button and an equipped marker.
/// </summary>
public class InventoryContentViewer : ContentViewer {
	public GameObject ItemStatusObject;
	public GameObject TextQtyPanel;				// show the quantity of the item.
	public InventoryItem item;
	
	public virtual void SetItem(InventoryItem inventoryItem){
		item = inventoryItem;
		image.sprite = item.SOItem.itemSprite;
		title.text = SmartLocalization.LanguageManager.Instance.GetTextValue(item.SOItem.objectID);
		SetItemQuantity(item.quantity);
		CheckItemStatus();
	}
	
	protected override void OnButtonClick (bool value)
	{
		base.OnButtonClick (value);
		CheckItemButton(value);
	}

	public virtual void Refresh(){
		// Forces the selected button state before the counts are refreshed, whether or not the
		// toggle is on.
		OnButtonClick(true);
		item.RefreshQuantity();
		SetItemQuantity(item.quantity);
		CheckItemStatus();
	}

	void SetItemQuantity(int quantity){
		// A quantity of 1 hides the label; only stacks show a number.
		if(quantity > 1){
			TextQtyPanel.SetActive(true);
			TextQtyPanel.GetComponentInChildren<Text>().text = quantity.ToString();
		}else if(quantity == 1){
			TextQtyPanel.SetActive(false);
		}else if(item.quantity <= 0){
			OnDestroy();
		}
	}

	/// <summary>
	/// Check item button type for Display Button, based on the type event. Equip, Unequip or Use.
	/// </summary>
	public virtual void CheckItemButton(bool isSelected){
		if(isSelected){
			if(item.SOItem is EquipmentItem){
				ItemButton.SetActive(true);
				// Only the weapon slot of this party statistic is compared, so other equipment
				// never shows Unequip.
				EquipmentItem roubWeapon = Singleton<PartyManager>.shared().GetRoubStatistic().Weapon;
				// Reference comparison: the entry must hold the same item asset that is equipped.
				if(roubWeapon == item.SOItem){
					itemButton.GetComponent<ContentButton>().SetButton(ItemButtonType.Unequip);
				}else{
					itemButton.GetComponent<ContentButton>().SetButton(ItemButtonType.Equip);
				}
			}else if(item.SOItem is PotionItem){
				ItemButton.SetActive(true);
				itemButton.GetComponent<ContentButton>().SetButton(ItemButtonType.Use);
			}else{
				ItemButton.SetActive(false);
			}
		}else{
			ItemButton.SetActive(false);
		}
	}

	/// <summary>
	/// Checks the status of the item. ie: Equipped.
	/// </summary>
	public virtual void CheckItemStatus(){
		if(item.SOItem is EquipmentItem){ // If this item is Equipment ex. weapon, armor
			EquipmentItem roubWeapon = Singleton<PartyManager>.shared().GetRoubStatistic().Weapon;
			if(roubWeapon == item.SOItem){
				// if it's equipped on Party manager, use within equip status object.
				// weapon only
				ItemStatusObject.SetActive(true);
			}else{
				// if it's not equipped, remove status object
				ItemStatusObject.SetActive(false);
			}
		}else{ // If this item is Not Equipment ex. potion, petticle
			ItemStatusObject.SetActive(false);
		}
	}
}
