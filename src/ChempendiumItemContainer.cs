using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// This class represents a container for several <see cref="ChempendiumItemViewer"/>.
/// </summary>
public class ChempendiumItemContainer : MonoBehaviour {
    public GameObject chemItemPrefab;   // The prefab of the individual chempendium item.
    public GameObject fullContainer;    // The full chempendium container instance.
    public List<GameObject> contentList;

    /// <summary>
    /// Switch to display the list of objects on this container only.
    /// </summary>
    public void SwitchToListMode() {
        gameObject.SetActive(true);
        fullContainer.SetActive(false);
    }

    /// <summary>
    /// Switch to show the detail of a single item and hide itself.
    /// </summary>
    public void SwitchToFullMode() {
        gameObject.SetActive(false);
        fullContainer.SetActive(true);
    }

    /// <summary>
    /// Show a set of items (<see cref="SOChemContent"/>) in this container.
    /// </summary>
    /// <param name="items">The list of <see cref="SOChemContent"/> to display.</param>
    public void Show(List<SOChemContent> items) {
        //Back to initial position, otherwise the UI will have an offset if previously scrolled.
        GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        // Grows the pool if needed; it never shrinks, so extra entries are hidden instead.
        PrepareItemPool(items.Count);

        SwitchToListMode();

        for (int i=0; i<contentList.Count; i++) {
            if (i >= items.Count) {
                // Pooled entries past the item count are deactivated and kept for later tabs.
                contentList[i].SetActive(false);
            } else {
                contentList[i].SetActive(true);
                ChempendiumItemViewer viewer = contentList[i].GetComponent<ChempendiumItemViewer>();
                viewer.Init(items[i]);
            }
        }
    }

    
	/// <summary>
	/// Create new lazily
	/// </summary>
	/// <argument name="len">The number of size to initialize the pool</argument>
    private void PrepareItemPool(int len) {
        // Pool only grows; existing clones are reused on later calls.
        if (contentList.Count >= len) {
            return;
        }

        for (int i=contentList.Count; i<len; i++) {
            contentList.Add(CreatePrefab());
        }
    }

    private GameObject CreatePrefab() {
        GameObject clone = Object.Instantiate(chemItemPrefab);
        // Passing false keeps the prefab's local layout instead of its world position.
        clone.transform.SetParent(gameObject.transform, false);
        // Each clone is subscribed once, at creation, so reuse never adds duplicate handlers.
        clone.GetComponent<ChempendiumItemViewer>().Clicked += OnClicked;

        return clone;
    }

    /// <summary>
    /// Handler when the tab item is click
    /// </summary>
    /// <param name="sender"></param>
    private void OnClicked(GameObject sender) {
        // The list is hidden before the full view is filled with the clicked entry.
        SwitchToFullMode();         // Switch to full mode

        SOChemContent soContent = sender.GetComponent<ChempendiumItemViewer>().content;
        ChempendiumItemFullViewer fullViewer = fullContainer.GetComponent<ChempendiumItemFullViewer>();
        fullViewer.Init(soContent);
    }
}
