/*
 * Builds the shop's item grid. LoadItems destroys every previous entry, creates one prefab
 * instance per item, puts them all in one toggle group, resizes the container to fit the rows and
 * switches on the first entry. Each entry's selection is re-raised as this viewer's own event with
 * the viewer as sender, and each entry's highlight scrolls the container. RemoveItem drops one
 * entry and then reselects the first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ShopViewer : MonoBehaviour {

	public delegate void ItemSelectedDelegate(ShopViewer sender, ShopItemHandler handler);
	public event ItemSelectedDelegate onItemSelected;
	public GameObject shopItemPrefab;

	private List<SOItem> items;
	public List<SOItem> ItemList{
		get{
			return items;
		}
		set{
			items = value;
		}
	}

	private List<GameObject> ItemGameObjects = new List<GameObject>();


	public void Reset(){
		foreach(GameObject shopItem in ItemGameObjects){
			Destroy(shopItem);
		}
		ItemGameObjects.Clear();
	}


	public void LoadItems(){
		Reset();
		foreach(SOItem item in items){
			GameObject shopItem = Instantiate(shopItemPrefab);

			shopItem.GetComponent<RectTransform>().SetParent(this.GetComponent<RectTransform>(),false);

			shopItem.GetComponent<Toggle>().group = this.GetComponent<ToggleGroup>();
			shopItem.GetComponent<ShopItemHandler>().Item = item;
			shopItem.GetComponent<ShopItemHandler>().itemImage.sprite = item.itemSprite;
			shopItem.GetComponent<ShopItemHandler>().onItemSelected += OnItemSelected;
			shopItem.GetComponent<ShopItemHandler>().onHighlight += UpdateContainerPosition;

			ItemGameObjects.Add(shopItem);
		}

		// The grid is treated as five items per row, with two extra rows of slack; 12 items give
		// ceil(2.4) = 3 rows, so the height is five cell heights, with spacing not counted.
		int row = Mathf.CeilToInt(items.Count/5f);
		float size = (this.GetComponent<GridLayoutGroup>().cellSize.y) * (row+2);
		this.GetComponent<RectTransform>().sizeDelta = new Vector2(this.GetComponent<RectTransform>().sizeDelta.x,size);

		SelectDefaultItem();
	}

	//Function to update the container position, so when player select an item using controller the item always in the middle
	void UpdateContainerPosition(ShopItemHandler handler){
		int count = 0;
		foreach(GameObject shopItem in ItemGameObjects){
			if(handler.gameObject == shopItem){
				float CellsizeY = this.GetComponent<GridLayoutGroup>().cellSize.y + this.GetComponent<GridLayoutGroup>().spacing.y;
				// Integer division gives the entry's row: the eighth entry (index 7) is row 1, so
				// the container's y becomes one cell height plus spacing.
				this.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,(count/5) * CellsizeY);
				break;
			}
			count++;
		}
	}

	//Function to select the default item when the shop menu is opened. This will refresh the details
	public void SelectDefaultItem(){
		if(ItemGameObjects.Count > 0){
			ItemGameObjects[0].GetComponent<Toggle>().isOn = true;
		}
	}

	public void RemoveItem(SOItem item){
		GameObject TargetItem = null;
		foreach(GameObject shopItem in ItemGameObjects){
			// Only the first entry holding this item is removed; if none matches, the first
			// remaining entry is still reselected.
			if(shopItem.GetComponent<ShopItemHandler>().Item == item){
				TargetItem = shopItem;
				break;
			}
		}

		if(TargetItem!=null){
			TargetItem.GetComponent<ShopItemHandler>().onItemSelected -= OnItemSelected;
			ItemGameObjects.Remove(TargetItem);
			Destroy(TargetItem);
		}
		SelectDefaultItem();
	}

	public void OnItemSelected(ShopItemHandler sender){
		if(onItemSelected != null){
			onItemSelected(this,sender);
		}
	}
}
