/*
 * Runs the inventory menu: tabs of items next to a status pane. Awake wires each tab's click and
 * its InventoryItemViewer's drag, select and button events to this handler. Opening or closing
 * reapplies the current tab. Switching tabs locks the chosen tab's button, plays a random tab
 * sound and reloads its items. An item is used either by its button or by dragging it: potions
 * dropped on the character are consumed, and equipment dropped on the weapon slot is equipped.
 * Both paths then refresh the statistic viewer and the weapon image.
 */
using Alriria.Core;
using Alriria.Core.Util;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryItemBoxHandler : MenuHandlerSingletonMonoBehaviour<InventoryItemBoxHandler>
{
    /// <summary>
    /// Each tab needs an InventoryItemViewer among its children; otherwise the event wiring in
    /// Awake throws a NullReferenceException.
    /// </summary>
    public List<InventoryItemPaneHandler> Tabs;
    /// <summary>
    /// Must be assigned before the first OPEN or CLOSE, because OpenCurrentTab passes it straight
    /// to TabButtonOnClick.
    /// </summary>
    public InventoryItemPaneHandler currentTab;
    public StatusPaneHandler statusHandler;
    public PlayerStatisticViewer statisticViewer;

    public AudioClip consumeItemSound;
    public AudioClip equipItemSound;
    /// <summary>
    /// Must not be empty. Random.Range(0, 0) returns 0, and indexing an empty list with 0 throws.
    /// </summary>
    public List<AudioClip> tabSound = new List<AudioClip>();

    public GameObject backButton;

    ItemSupplier itemSupplier;

    // Use this for initialization
    void Awake()
    {
        foreach (InventoryItemPaneHandler tab in Tabs)
        {
            tab.onClick +=new InventoryItemPaneHandler.OnClick(TabButtonOnClick);
            tab.gameObject.GetComponentInChildren<InventoryItemViewer>().onBeginDrag += new InventoryItemViewer.InventoryItemViewerDelegateWithEventData(onItemDragBegin);
            tab.gameObject.GetComponentInChildren<InventoryItemViewer>().onEndDrag +=new InventoryItemViewer.InventoryItemViewerDelegateWithEventData(onItemDragEnd);
            tab.gameObject.GetComponentInChildren<InventoryItemViewer>().onDragged += new InventoryItemViewer.InventoryItemViewerDelegateWithEventData(onItemDragged);
            tab.gameObject.GetComponentInChildren<InventoryItemViewer>().onItemSelected +=new InventoryItemViewer.InventoryItemViewerDelegateWithItem(onItemSelected);
            tab.gameObject.GetComponentInChildren<InventoryItemViewer>().onButtonClicked +=new InventoryItemViewer.InventoryItemViewerDelegateWithItem(onButtonClicked);
        }

        itemSupplier = GetComponent<ItemSupplier>();
    }

    public BaseCreatureModel RoubStats
    {
        get
        {
            return Singleton<PartyManager>.shared().GetMemberStatistic("Roub");
        }
    }

    public override void OPEN() {
        // The animator's "isOpen" flag makes repeated OPEN calls do nothing.
        if (!animator.GetBool("isOpen"))
        {
            OpenCurrentTab();
            OpenTrigger();

            animator.SetBool("isOpen", true);

            // With no openSound, the method returns here, so backButton is not selected either.
            if (openSound == null)
                return;

            audioSource.clip = openSound;
            audioSource.Play();

            EventSystem.current.SetSelectedGameObject(backButton);
        }
    }

    public override void CLOSE()
    {
        if (animator.GetBool("isOpen"))
        {
            // CLOSE also reapplies the current tab before animating shut.
            OpenCurrentTab();
            CloseTrigger();
            animator.SetBool("isOpen", false);

            if (closeSound == null)
                return;

            audioSource.clip = closeSound;
            audioSource.Play();
        }
    }

    public void OpenCurrentTab(){
        TabButtonOnClick(currentTab);
    }
    
    public void TabButtonOnClick(InventoryItemPaneHandler sender)
    {
        foreach (InventoryItemPaneHandler tab in Tabs)
        {
            // Only the selected tab becomes non-interactable. RemoveItems in
            // InventoryItemPaneHandler relies on this to spot the active tab.
            tab.tabButton.interactable = (sender == tab) ? false : true;
        }

        // Trigger tabButton OnClick animation
        currentTab.GetComponent<Animator>().SetTrigger("TabOnClick");
        // currentTab is still the previous tab here, so both the old and the new tab animate. When
        // called from OpenCurrentTab they are the same tab, which is triggered twice.
        sender.GetComponent<Animator>().SetTrigger("TabOnClick");

        // Play sound
        audioSource.clip = tabSound[Random.Range(0, tabSound.Count)];
        audioSource.Play();

        // Set Current Active Tab
        sender.GetComponent<RectTransform>().SetAsFirstSibling();

        sender.InitItems();
        this.onItemSelected(null, null);
        currentTab = sender;

        statisticViewer.ResetChanges();
        statusHandler.UpdateWeaponImage();
    }

    void onButtonClicked(InventoryItemViewer sender, InventoryItemHandler handler)
    {
        SOItem item = handler.Item;

        // The two type checks are independent; an item that is neither type does nothing.
        if(item is PotionItem)
        {
            ConsumeItem(item as PotionItem);
            handler.Refresh();
        }

        if(item is EquipmentItem)
        {
            EquipItem(item as EquipmentItem);
        }
    }

    void onItemSelected(InventoryItemViewer sender, InventoryItemHandler handler)
    {
        if (sender == null || handler == null) 
            return;

        SOItem item = handler.Item;

        // Only equipment gets a preview: it is set as the item to equip, and the statistics are
        // redrawn to show the change.
        if(item is EquipmentItem)
        {
            statusHandler.GetComponentInChildren<PlayerStatisticViewer>().ItemToEquipped = item as EquipmentItem;
            statisticViewer.DoUpdate();
            statusHandler.UpdateWeaponImage();
        }
    }

    void onItemDragBegin(InventoryItemViewer sender, PointerEventData eventData)
    {
        this.GetComponentInChildren<StatusPaneHandler>().SetIsRoubHighlighted(true);
    }

    void onItemDragged(InventoryItemViewer sender, PointerEventData eventData)
    {
    }

    void onItemDragEnd(InventoryItemViewer sender, PointerEventData eventData)
    {
        this.GetComponentInChildren<StatusPaneHandler>().SetIsRoubHighlighted(false);

        // The dragged object must carry an InventoryItemHandler.
        InventoryItemHandler handler = sender.draggedItem.GetComponent<InventoryItemHandler>();

        // The drop position is tested against the character area and the weapon area, and the
        // item's type picks which action applies.
        if(statusHandler.isMouseHoverOnRoub(eventData.position) && handler.Item is PotionItem)
        {
            ConsumeItem(handler.Item as PotionItem);
        }

        if(statusHandler.isMouseHoverOnWeapon(eventData.position) && handler.Item is EquipmentItem)
        {
            EquipItem(handler.Item as EquipmentItem);
        }
    }

    public void ConsumeItem(PotionItem item){

        // Sound
        audioSource.clip = consumeItemSound;
        audioSource.Play();

        // Consume Item
        statusHandler.ConsumeItem(item);

        // Exactly one unit is removed through the supplier for each potion consumed.
        itemSupplier.item = item;
        itemSupplier.amount = 1;
        itemSupplier.RemoveItem();

        statisticViewer.DoUpdate();
        statusHandler.UpdateWeaponImage();
    }

    /// <summary>
    /// Passing null to EquipItem clears the slot.
    /// </summary>
    public void UnequipItem() {
        EquipItem(null);
    }

    public void EquipItem(EquipmentItem item) {

        // Sound
        audioSource.clip = equipItemSound;
        audioSource.Play();

        // Equip Item        
        statusHandler.EquipItem(item);

        // Any preview from onItemSelected is dropped once the equipment actually changes.
        statisticViewer.ResetChanges();
        statusHandler.UpdateWeaponImage();
    }
}
