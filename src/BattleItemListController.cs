/*
 * Fills a horizontal row with one button for each potion in the shared inventory. For each potion
 * it clones the item prefab, places it by a running count, and gives it the item, its sprite and
 * the battle manager.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;
public class BattleItemListController : MonoBehaviour {
    
    public GameObject battleItemListObjectMaster;

    public BattleManager battleManagerDelegate;

    /// <summary>
    /// This count is not reset in loadItem, so a later call continues the row after the buttons
    /// already placed.
    /// </summary>
    int itemCount = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void loadItem()
    {
        List<InventoryItem> listItem = Singleton<InventoryController>.shared().PotionItem;

        foreach (InventoryItem item in listItem)
        {
            print(item.ToString());

            // Potions with zero or negative quantity get no button and take no slot.
            if (item.quantity <= 0)
            {
                continue;
            }

            GameObject charTimeObject = Instantiate(battleItemListObjectMaster, Vector3.zero, (Quaternion.identity)) as GameObject;
            charTimeObject.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(), false);
            if (charTimeObject == null)
            {
                return;
            }

            RectTransform newRect = charTimeObject.GetComponent<RectTransform>();
            // Slots are 130 units apart starting at x=80, so the third shown potion sits at x=340.
            Vector3 offset = new Vector3(80.0f + itemCount * 130.0f, 80.0f, 0.0f);

            newRect.anchoredPosition = offset;

            newRect.localScale = Vector3.one;

            BattleItemListObject newItemObject = charTimeObject.GetComponent<BattleItemListObject>();

            newItemObject.item = item;
            newItemObject.setItemImage(item.SOItem.itemSprite);
            newItemObject.battleManagerDelegate = battleManagerDelegate;

            itemCount++;
        }
    }
}
