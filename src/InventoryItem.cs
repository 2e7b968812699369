/*
 * Holds one saved inventory entry: only itemID and quantity are stored, and the SOItem asset is
 * loaded from Resources by that ID the first time it is read. The constructors copy the ID and
 * quantity from an asset, an item-amount pair or another entry. RefreshQuantity re-reads the count
 * from InventoryController.
 */
using UnityEngine;
using Alriria.Core;
using SmartLocalization;

[System.Serializable]
public class InventoryItem : ISaveableDataObject
{
    /// <summary>
    /// Excluded from serialization, so after loading only itemID survives and the SOItem getter
    /// rebuilds this reference.
    /// </summary>
    [System.NonSerialized]
    private SOItem soItem;

    public string itemID;
    public int quantity;

    public InventoryItem(SOItem pSOItem, int pQty = 0)
    {
        soItem = pSOItem;
        itemID = pSOItem.objectID;
        quantity = pQty;
    }
    
    public InventoryItem(ItemWithAmount item)
	    : this(item.item, item.qty)
    {
        
    }

    public InventoryItem(InventoryItem item)
	    : this(item.SOItem, item.quantity)
    {
	    
    }

    public string objectID {
	    get {
		    return this.SOItem.objectID;
	    }
    }

    public override string ToString()
    {
        var desc = string.Empty;
        
        // Reading the SOItem property here loads the asset if needed, so the next line can use the
        // soItem field directly.
        var itemName = LanguageManager.Instance.GetTextValue(this.SOItem.objectID);
        desc += itemName + " " + quantity + "/" + soItem.itemStackLimit;

        return desc;
    }

    public void RefreshQuantity()
    {
        this.quantity = InventoryController.shared().GetItemQty(this.SOItem);
    }

	public SOItem SOItem
	{
		get {
			// Lazy load from "GameAsset/ItemList/" plus the ID; the result is cached in the field.
			if (this.soItem == null)
			{
				this.soItem = Resources.Load<SOItem>("GameAsset/ItemList/" + this.itemID);
			}

			return this.soItem;
		}
	}

	public bool isNull()
	{
		// An entry with a null or empty ID counts as empty, whatever its quantity.
		return string.IsNullOrEmpty(this.itemID);
	}
}
