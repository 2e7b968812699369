using System.Collections.Generic;
using Alriria.Core;
using Michsky.UI.Zone;
using UnityEngine;
using System;
using System.Collections;
using System.Linq;

/// <summary>
/// Inventory keyed by SOItem.objectID, with one InventoryItem for each id. GameManager holds the
/// stored copy, and Save and Load move the table between the two.
/// </summary>
public class InventoryController : Singleton<InventoryController>, IJsonify
{
    /// <summary>
    /// HashTable inventory for this game.
    /// </summary>
    private Hashtable gameInventory;

    // Events
    public delegate void InventoryControllerDelegate(InventoryItem item, int amountDelta, bool isNewItem = false);
    /// <summary>
    /// Raised by AddItem with the requested amount, not the amount actually added after clamping.
    /// </summary>
    public event InventoryControllerDelegate OnItemObtained;
    /// <summary>
    /// Raised by UpdateQty with the new total in place of a change.
    /// </summary>
    public event InventoryControllerDelegate OnItemUpdated;

    // =============================================
    //  CONSTRUCTORS
    // =============================================

    public InventoryController()
    {
        // Reads from GameManager, so GameManager must exist before this controller is built.
        Reset();
    }

    // =============================================
    //  SINGLETON FUNCTIONS
    // =============================================

    /// <summary>
    /// Resets the inventory. This should only happen when:
    /// 1) The game has just started
    /// 2) Player starts a new game (overwrites old save)
    /// </summary>
    public void Reset()
    {
        // Same as Load: keeps whatever GameManager holds and does not clear it.
        Load();
        
    }

    /// <summary>
    /// Loads the inventory. The actual load should come from GameManager.
    /// </summary>
    public void Load()
    {
        // The table is shared by reference with GameManager, so changes here show up there before
        // Save is called.
        gameInventory = GameManager.shared().GameInventory;
        if (gameInventory == null)
        {
            gameInventory = new Hashtable();
        }
    }

    /// <summary>
    /// Saves the inventory to the GameManager for serialization.
    /// </summary>
    public void Save()
    {
        GameManager.shared().GameInventory = gameInventory;
    }

    // =============================================
    //  INVENTORY FUNCTIONS
    // =============================================

    /// <summary>
    /// Adds the item to our player's inventory. It also checks if the item
    /// exists in our in-game HashTable, and if it doesn't, creates a new
    /// instance of that item.
    /// </summary>
    /// <param name="item">the item you want to add to inventory</param>
    /// <param name="qty">the quantity to be added</param>
    public void AddItem(SOItem pItem, int pQty, bool autoSave = false)
    {
        bool isNewItem = false;

        // item id is not in the inventory
        if (!gameInventory.ContainsKey(pItem.objectID))
        {
            isNewItem = true;
            // New entries start from the item definition; the quantity is added just below.
            gameInventory[pItem.objectID] = new InventoryItem(pItem);
        }    

        (gameInventory[pItem.objectID] as InventoryItem).quantity += pQty;
        (gameInventory[pItem.objectID] as InventoryItem).quantity = Mathf.Clamp(
            (gameInventory[pItem.objectID] as InventoryItem).quantity, 
            0, 
            pItem.itemStackLimit
        );
        // Fires even when clamping left the quantity unchanged. Example: limit 99, have 99, add 5;
        // the event still reports +5.
        OnItemObtained?.Invoke(gameInventory[pItem.objectID] as InventoryItem, pQty, isNewItem);

        if (autoSave)
        {
            Save();
        }
    }

    /// <summary>
    /// Removes a given item's amount with the given quantity.
    /// </summary>
    /// <param name="item">the item you wish to remove from inventory</param>
    /// <param name="qty">the quantity to be removed</param>
    public bool RemoveItem(SOItem pItem, int pQty, bool autoSave = false)
    {
        // Only items already held can be removed. Example: 3 held, remove 5, returns false and
        // nothing changes.
        if (IsAffordable(pItem, pQty))
        {
            (gameInventory[pItem.objectID] as InventoryItem).quantity -= pQty;

            if (autoSave)
            {
                Save();
            }

            // Unlike AddItem, this raises no event, and the quantity may fall to 0 while the entry
            // stays in the table.
            return true;
        }

        return false;
    }

    /// <summary>
    /// Retrieves the total quantity found for that InventoryItem.
    /// </summary>
    /// <param name="item">the item to fetch quantity from</param>
    /// <returns>the total quantity of type in inventory, or zero if the item is not found</returns>
    public int GetItemQty(SOItem pItem)
    {
        int amount = 0;
        if (gameInventory.ContainsKey(pItem.objectID))
        {
            amount = (gameInventory[pItem.objectID] as InventoryItem).quantity;
        }

        return amount;
    }

    /// <summary>
    /// Updates item's quantity into the given quantity
    /// </summary>
    public bool UpdateQty(SOItem pItem, int newQuantity)
    {
        // Negative values are rejected, but there is no stack limit check, so this can go above
        // itemStackLimit.
        if (newQuantity < 0)
        {
            Debug.Log("newQuantity is less than zero");
            return false;
        }
        if (gameInventory.ContainsKey(pItem.objectID))
        {
            (gameInventory[pItem.objectID] as InventoryItem).quantity = newQuantity;
            OnItemUpdated?.Invoke(gameInventory[pItem.objectID] as InventoryItem, newQuantity);
            return true;
        }

        // Returns false when the item is not held.
        return false;
    }

    /// <summary>
    /// Checks if more items are able to be added to an item.
    /// </summary>
    /// <param name="item">the item to check</param>
    /// <param name="qty">the quantity that would be added</param>
    /// <returns>false if the item is not found</returns>
    public bool IsMaxedOut(SOItem pItem, int pQty)
    {
        if (!gameInventory.ContainsKey(pItem.objectID))
        {
            return false;
        }
        
        // True when adding would pass the limit. Example: 95 held, add 10, limit 99, gives true.
        // An item not yet held returns false whatever the amount.
        return ((gameInventory[pItem.objectID] as InventoryItem).quantity + pQty) > pItem.itemStackLimit;
    }

    /// <summary>
    /// Checks if the item with the given quantity can be afforded.
    /// </summary>
    /// <param name="item">the item to check</param>
    /// <param name="qty">the quantity to afford</param>
    /// <returns>false if the item is not found</returns>
    public bool IsAffordable(SOItem pItem, int pQty)
    {
        if (!gameInventory.ContainsKey(pItem.objectID))
        {
            return false;
        }

        // Example: 3 held, cost 3, gives 0, so affordable.
        return (gameInventory[pItem.objectID] as InventoryItem).quantity - pQty >= 0;
    }

    /// <summary>
    /// Converts the given SOItem type into our allocated item in the inventory
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public InventoryItem GetItem(SOItem pItem)
    {
        // A null item returns null instead of throwing.
        if (pItem != null)
        {
            if (gameInventory.ContainsKey(pItem.objectID))
            {
                return (gameInventory[pItem.objectID] as InventoryItem);
            }
        }
        return null;
    }
    // =============================================
    //  QUERIES
    // =============================================



    public List<InventoryItem> PotionItem
    {
        get
        {
            List<InventoryItem> items = new List<InventoryItem>();
            foreach (DictionaryEntry kvp in gameInventory)
            {
                var item = (kvp.Value as InventoryItem);
                // Every query below assumes each entry has a non-null SOItem, except AllItems,
                // which checks for it.
                if(item.SOItem is PotionItem)
                {
                    items.Add(item);
                }
            }
            return SortItems(items);
        }
    }
    public List<InventoryItem> EquipmentItems
    {
        get
        {
            List<InventoryItem> items = new List<InventoryItem>();
            foreach (DictionaryEntry kvp in gameInventory)
            {
                var item = (kvp.Value as InventoryItem);
                if (item.SOItem is EquipmentItem)
                {
                    items.Add(item);
                }
            }
            return SortItems(items);
        }
    }
    public List<InventoryItem> OrbItems
    {
        get
        {
            List<InventoryItem> items = new List<InventoryItem>();
            foreach (DictionaryEntry kvp in gameInventory)
            {
                var item = (kvp.Value as InventoryItem);
                if (item.SOItem is OrbItem)
                {
                    items.Add(item);
                }
            }
            return SortItems(items);
        }
    }
    public List<InventoryItem> CardItems
    {
        get
        {
            List<InventoryItem> items = new List<InventoryItem>();
            foreach (DictionaryEntry kvp in gameInventory)
            {
                var item = (kvp.Value as InventoryItem);
                if (item.SOItem is CardItem)
                {
                    items.Add(item);
                }
            }
            return SortItems(items);
        }
    }
    public List<InventoryItem> AllItems 
    {
        get
        {
            List<InventoryItem> items = new List<InventoryItem>();
            foreach (DictionaryEntry kvp in gameInventory)
            {
                var item = (kvp.Value as InventoryItem);
                // Entries with no SOItem are skipped, which keeps SortItems and the JSON export
                // from hitting them.
                if (item.SOItem != null)
                {
                    items.Add(item);
                }
            }
            return SortItems(items);
        }
    }
    public List<SOItem> SellableItems
    {
        get
        {
            List<SOItem> items = new List<SOItem>();
            foreach (DictionaryEntry kvp in gameInventory)
            {
                var item = (kvp.Value as InventoryItem);
                // Only stacks with quantity above zero are listed, since emptied entries stay in
                // the table. This list is not sorted.
                if (item.quantity > 0)
                {
                    if (item.SOItem.itemCategory == InventoryItemType.Item || item.SOItem.itemCategory == InventoryItemType.Book)
                    {
                        items.Add(item.SOItem);
                    }
                }
            }
            return items;
        }
    }
    public List<InventoryItem> NonQuestItems
    {
        get
        {
            // Built on AllItems, which is already sorted; sorting again only costs time.
            var items = AllItems.Where(item => item.SOItem.itemCategory != InventoryItemType.KeyItem).ToList();
            return SortItems(items);
        }
    }
    public List<InventoryItem> TradeableItems
    {
        get
        {
            List<InventoryItem> items = new List<InventoryItem>();
            foreach (DictionaryEntry kvp in gameInventory)
            {
                var item = (kvp.Value as InventoryItem);
                if (item.quantity > 0)
                {
                    // Same filter as SellableItems, but returns the inventory entries in sorted
                    // order.
                    if (item.SOItem.itemCategory == InventoryItemType.Item || item.SOItem.itemCategory == InventoryItemType.Book)
                    {
                        items.Add(item);
                    }
                }
            }
            return SortItems(items);
        }
    }

    //categories ==============
    public List<InventoryItem> CategoryBookItems
    {
        get
        {
            List<InventoryItem> items = new List<InventoryItem>();
            foreach (DictionaryEntry kvp in gameInventory)
            {
                var item = (kvp.Value as InventoryItem);
                if (item.SOItem.itemCategory == InventoryItemType.Book)
                {
                    items.Add(item);
                }
            }
            return SortItems(items);
        }
    }
    public List<InventoryItem> CategoryItemItems
    {
        get
        {
            List<InventoryItem> items = new List<InventoryItem>();
            foreach (DictionaryEntry kvp in gameInventory)
            {
                var item = (kvp.Value as InventoryItem);
                if (item.SOItem.itemCategory == InventoryItemType.Item)
                {
                    items.Add(item);
                }
            }
            return SortItems(items);
        }
    }
    public List<InventoryItem> CategoryKeyItemItems
    {
        get
        {
            List<InventoryItem> items = new List<InventoryItem>();
            foreach (DictionaryEntry kvp in gameInventory)
            {
                var item = (kvp.Value as InventoryItem);
                if (item.SOItem.itemCategory == InventoryItemType.KeyItem)
                {
                    items.Add(item);
                }
            }
            return SortItems(items);
        }
    }
    public List<InventoryItem> CategoryIngredientItems
    {
        get
        {
            List<InventoryItem> items = new List<InventoryItem>();
            foreach (DictionaryEntry kvp in gameInventory)
            {
                var item = (kvp.Value as InventoryItem);
                if (item.SOItem.itemCategory == InventoryItemType.Ingredient)
                {
                    items.Add(item);
                }
            }
            return SortItems(items);
        }
    }
    public List<InventoryItem> CategoryApparatusItems
    {
        get
        {
            List<InventoryItem> items = new List<InventoryItem>();
            foreach (DictionaryEntry kvp in gameInventory)
            {
                var item = (kvp.Value as InventoryItem);
                if (item.SOItem.itemCategory == InventoryItemType.Apparatus)
                {
                    items.Add(item);
                }
            }
            return SortItems(items);
        }
    }

    /// <summary>
    /// Sorts the given items by their object ID.
    /// </summary>
    private List<InventoryItem> SortItems(List<InventoryItem> items)
    {
        // Sorting by objectID keeps list order stable, because Hashtable order is not defined.
        items.Sort(
            delegate(InventoryItem x, InventoryItem y) 
            {
                return x.SOItem.objectID.CompareTo(y.SOItem.objectID);
            }
        );
        return items;
    }

    // =============================================
    //  TO STRING
    // =============================================

    public override string ToString()
    {
        string str = "---INVENTORY---\n";
        foreach (var kvp in AllItems)
        {
            str += kvp.ToString();
            str += "\n";
        }

        return str;
    }

    /// <summary>
    /// Checks if the item exists in inventory.
    /// </summary>
    public bool IsItemExists(InventoryItem item)
    {
        return IsItemExists(item.SOItem);
    }

    /// <summary>
    /// Checks if the item exists in inventory.
    /// </summary>
    public bool IsItemExists(SOItem item)
    {
        return gameInventory.ContainsKey(item.objectID);
    }

    public int GetTotalPotionFound()
    {
        int total = 0;
        // Counts distinct potion entries, including ones with quantity 0, not the number of
        // potions held.
        foreach (var item in AllItems)
        {
            if (item.SOItem is PotionItem)
            {
                total++;
            }
        }
        return total;
    }

    public string ToJsonString()
    {
        // Writes {"inventories":[...]}, which matches InventoryJsonConverter so FromJsonToData can
        // read it back.
        return JsonConverter.ToJsonString("inventories", AllItems);
    }

    public void FromJsonToData(string json)
    {
        InventoryJsonConverter converter = JsonUtility.FromJson<InventoryJsonConverter>(json);
        // Replaces the table and does not call Save; a null inventories array would throw.
        gameInventory = JsonConverter.ToHashTable(converter.inventories.ToList());
    }

    public void ImportData(InventoryItem[] inventories)
    {
        // Replaces the local table only; GameManager keeps its old copy until Save.
        gameInventory = JsonConverter.ToHashTable(inventories.ToList());
    }
}

public class AchievementJsonConverter
{
    public AchievementItem[] achievements;
}

public class CurrencyJsonConverter
{
    public Currency currency;
}

public class GameStateJsonConverter
{
    public HUDState[] hud_states;
    public EventState[] event_states;
    public TutorialState[] tutorial_states;
}

public class InventoryJsonConverter
{
    public InventoryItem[] inventories;
}

public class JsonConverter
{

    public static string ToJsonString(string key, string item)
    {
        // The value is not escaped, so a quote inside item produces invalid JSON.
        string json = "{\"" + key + "\":\"";
        json += item;
        json += "\"}";

        return json;
    }

    public static string ToJsonString<T>(string key, T item)
    {
        // Wraps a single JsonUtility object under key. Example: key "a" gives {"a":{...}}.
        string json = "{\"" + key + "\":";
        json += JsonUtility.ToJson(item);
        json += "}";

        return json;
    }

    public static string ToJsonString<T>(string key, T[] allItems)
    {
        string json = "{\"" + key + "\":[";
        bool first = true;

        foreach (var item in allItems)
        {
            // Null entries are dropped, so the output array can be shorter than the input.
            if (item == null)
                continue;

            if (!first)
            {
                json += ",";
            }

            string j = JsonUtility.ToJson(item);
            json += j;
            first = false;
        }

        json += "]}";

        return json;
    }

    public static string ToJsonString<T>(string key, List<T> allItems)
    {
        return ToJsonString(key, allItems.ToArray());
    }

    public static System.Collections.Hashtable ToHashTable<T>(List<T> items) where T : ISaveableDataObject
    {
        Hashtable hashTable = new Hashtable();

        foreach (T curr in items)
        {
            // Later entries with the same objectID replace earlier ones.
            hashTable[curr.objectID] = curr;
        }

        return hashTable;
    }

    public static string MergeJson(params string[] jsons)
    {
        string json = string.Empty;

        foreach (string j in jsons)
        {
            json += j;
        }

        // Joins top-level objects by turning each "}{" into ",". Example: {"a":1}{"b":2} becomes
        // {"a":1,"b":2}. A "}{" inside a string value would be rewritten too.
        return json.Replace("}{", ",");
    }
}
