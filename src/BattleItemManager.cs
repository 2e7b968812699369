/*
 * Shows the battle potion buttons and enforces a cooldown after one is used. ShowItems(list)
 * stores the inventory and builds one button per non-null item with quantity above zero; a click
 * or UseItem consumes the potion slot, destroys all buttons, starts a countdown from the potion's
 * cooldownTime and raises BattleItem_OnClick. Update drains the countdown into cooldownImage and
 * rebuilds the buttons from the stored list when it reaches zero. allButtons is created in Start,
 * so the other methods need Start to have run; GameOver stops the whole cycle.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;
using UnityEngine.UI;

public class BattleItemManager : MonoBehaviour
{

    public delegate void BattleItemManagerDelegate(GameObject sender, SOItem item);
    public event BattleItemManagerDelegate BattleItem_OnClick;

    //Hand Container
    public Transform itemsContainer;
    public GameObject buttonItemPrefab;

    public Image ItemImage;
    public Image cooldownImage;

    public bool isEnable;
    public bool isGameOver = false;
    private float cooldownTarget;
    private float cooldownCounter;

    List<BattleButtonItemController> allButtons;
    List<InventoryItem> invetoryItems;

    public GameObject GetPotionCooldownObject()
    {
        return cooldownImage.gameObject;
    }

    public GameObject GetPotionObject(int index = 0)
    {
        if (allButtons.Count > 0)
            return allButtons[index].gameObject;

        return null;
    }

    void Start()
	{
		isGameOver = false;
		cooldownCounter = cooldownTarget = 0;
        allButtons = new List<BattleButtonItemController>();
    }

	void InitItems(List<InventoryItem> items)
	{
		foreach (InventoryItem item in items)
		{
			if (item == null)
				continue;

			if (item.quantity <= 0)
				continue;

			GameObject buttonItem = Instantiate(buttonItemPrefab) as GameObject;
			buttonItem.transform.SetParent(itemsContainer, false);

			BattleButtonItemController buttonItemController = buttonItem.GetComponent<BattleButtonItemController>();
			buttonItemController.BattleButtonItem_OnClick += BattleButtonItem_OnClick;
			buttonItemController.InitItem(item);

			allButtons.Add(buttonItemController);
		}
	}

    void Update()
    {
		if (isGameOver)
			return;

		if (cooldownCounter > 0)
		{
			cooldownCounter -= Time.deltaTime;
			// Fill is the fraction of time left: with a 5 s cooldown and 2 s left the image is
			// filled to 0.4.
			SetCooldown(cooldownCounter/cooldownTarget);
			if (cooldownCounter <= 0)
			{
				cooldownCounter = 0;
				ShowItems();
			}
		}
    }

    public void UseItem(int index)
    {
        if (index >= allButtons.Count)
            return;
        // Only indexes at or past the button count are rejected; the click goes through the same
        // handler as a tapped button.
        BattleButtonItem_OnClick(allButtons[index].gameObject, allButtons[index].GetItemData());
    }

    public void ShowItems(List<InventoryItem> items)
	{
		invetoryItems = items;
		ShowItems();
	}

	void ShowItems()
	{
		if (isGameOver)
			return;

		ItemImage.gameObject.SetActive(false);
		InitItems(invetoryItems);
	}

	public void HideItems()
    {
        foreach (BattleButtonItemController o in allButtons)
        {
            GameObject.Destroy(o.gameObject);
        }
        allButtons.Clear();
    }

    /// <summary>
    /// ItemImage stays visible during the cooldown and is hidden again when ShowItems rebuilds the
    /// buttons.
    /// </summary>
    void DoCooldown(float time)
    {
        isEnable = false;

		ItemImage.gameObject.SetActive(true);

        cooldownCounter = cooldownTarget = time;
    }

	public void GameOver()
	{
		isGameOver = true;
		HideItems();
		ItemImage.gameObject.SetActive(false);
	}

    void SetCooldown(float percentage)
    {
        Mathf.Clamp(percentage, 0, 1);
		cooldownImage.fillAmount = percentage;
    }

    public void BattleButtonItem_OnClick(GameObject sender, InventoryItem item)
    {
		if (isGameOver)
			return;
		
        Singleton<PartyManager>.shared().GetRoubStatistic().UsePotionSlot(item);

        HideItems();
        // The item must be a PotionItem; its cooldownTime sets how long the buttons stay hidden.
        DoCooldown((item.SOItem as PotionItem).cooldownTime);
        if (BattleItem_OnClick != null)
            BattleItem_OnClick(this.gameObject, item.SOItem);
    }
}
