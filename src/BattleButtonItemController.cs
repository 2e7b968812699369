/*
 * Shows one inventory item as a battle button and passes clicks, together with the item, to
 * subscribers of its click event.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleButtonItemController : MonoBehaviour {

	public delegate void BattleButtonItemDelegate(GameObject sender, InventoryItem item);
	public event BattleButtonItemDelegate BattleButtonItem_OnClick;

	private InventoryItem itemData;
	public Image itemImage;
	public Image bgImage;

	public InventoryItem GetItemData(){
		return itemData;
	}

	public void InitItem(InventoryItem item){
		itemData = item;
		itemImage.sprite = itemData.SOItem.GetItemSpriteSlot();
		// The background loads asynchronously. When it arrives, it is applied only if bgImage
		// still exists, and its colour is set to opaque white.
		StartCoroutine(itemData.SOItem.LoadAsyncItemBGRounded((bgSprite)=>{
			if(bgImage)
			{
				bgImage.sprite = bgSprite;
				bgImage.color = Vector4.one;
			}
		}));
	}

	public void BattleItem_OnClick(){
		if (BattleButtonItem_OnClick != null)
		{
			BattleButtonItem_OnClick(this.gameObject, itemData);
		}
	}
}
