/*
 * Backs one inventory tab: it localizes the tab's label, reports clicks on the tab button, and
 * passes item loading and clearing on to its child InventoryItemViewer.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemPaneHandler : MonoBehaviour
{
    public delegate void OnClick(InventoryItemPaneHandler sender);
    /// <summary>
    /// A public field rather than an event, so assigning it with = from outside replaces every
    /// subscriber. InventoryItemBoxHandler adds its handler with +=.
    /// </summary>
    public OnClick onClick;

    public Button tabButton;
    public string tabName;
    public string triggerName;

    void Awake()
    {
        tabButton.onClick.AddListener(TabButtonOnClick);
        // The label is localized once in Awake, using tabName as the key.
        tabButton.gameObject.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue(tabName);
    }

    public void InitItems()
    {
        GetComponentInChildren<InventoryItemViewer>().InitItems();
    }

    public void RemoveItems()
    {
        // Only non-interactable tabs keep their items, and InventoryItemBoxHandler makes the
        // active tab the non-interactable one.
        if (tabButton.interactable)
            GetComponentInChildren<InventoryItemViewer>().RemoveAllItems();
    }

    void TabButtonOnClick()
    {
        if (onClick != null)
            onClick(this);
    }
}
