using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using Alriria.Core;
using System.Linq;					// For lambda arguments

public class ApparatusContentViewer : ContentViewer {
	public Text TextQty;				// show the quantity of the item.
	public ApparatusItem item;

	/// <summary>
	/// The quantity shown is a fixed value and does not read the inventory.
	/// </summary>
	public virtual void SetItem(ApparatusItem appItem){
		item = appItem;
		image.sprite = item.itemSprite;
		title.text = LanguageManager.Instance.GetTextValue(item.objectID);
		
		// Get Quantity to display.
		TextQty.text = "5";
	}

	protected override void OnButtonClick (bool value)
	{
		base.OnButtonClick (value);
		// Selection shows a Get button; deselection hides it.
		if(value){ // Get button
			ItemButton.SetActive(true);
			itemButton.GetComponent<ContentButton>().SetButton(ItemButtonType.Get);
		}else{
			ItemButton.SetActive(false);
		}
	}
}
