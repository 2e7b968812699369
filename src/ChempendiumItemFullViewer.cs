using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Summary: This class represents a full ChempendiumItem
/// </summary>
public class ChempendiumItemFullViewer : MonoBehaviour {
    /// <summary>
    /// Detail page for one entry; the right panel is rebuilt from its content parts each time.
    /// </summary>
    public GameObject GOImage;      // The image view gameobject
    public GameObject GOTitle;      // The title view gameobject
    public GameObject GORightPanelContainer;    // The right panel items root gameobject

    public GameObject titleTextPrefab;          // Template of Title text on the right pane container
    public GameObject bodyTextPrefab;           // Template of Body text on the right pane container
    public GameObject imagePrefab;              // Template of Image on the right pane container

    public SOChemContent content {
        get;
        private set;
    }

    private List<GameObject> itemList;

    /// <summary>
    /// Awake called
    /// </summary>
    public void Awake() {
        // The list must exist before Init is called, since ClearList iterates it.
        itemList = new List<GameObject>();
    }

    /// <summary>
    /// Initialize the control to display the item
    /// </summary>
    /// <param name="content">The SOChemContent to display</param>
    public void Init(SOChemContent content) {
        this.content = content;

        InitLeftPanel();
        // The right panel is rebuilt after the title and image are set.
        InitRightPanel();
    }

    /// <summary>
    /// Initialize the left panel by setting the image and the title.
    /// </summary>
    public void InitLeftPanel() {
        GOImage.GetComponent<Image>().sprite = content.fullImage;
        GOTitle.GetComponent<TextMeshProUGUI>().text = content.GetItemName();
    }

    /// <summary>
    /// Clear the items in the right panel and the in-memory list.
    /// </summary>
    public void ClearList() {
        foreach (var item in itemList) {
            Destroy(item);
        }

        // Destroy is deferred to the end of the frame, but the list is cleared at once so new
        // clones are tracked separately.
        itemList.Clear();
    }

    /// <summary>
    /// Initialize the right panel by clearning all the content and regenerating it from the SOChemContent.
    /// </summary>
    public void InitRightPanel() {
        ClearList();

        foreach (ChempendiumContent item in content.contentDetail) {
            GameObject clone = CreateObject(item);
            itemList.Add(clone);
        }

        // Resets scroll so a new entry starts at the top.
        GORightPanelContainer.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
    }

    /// <summary>
    /// Create the content based on the ChempendiumContent
    /// </summary>
    /// <param name="item">The ChempendiumContent to be used as the base to create gameObject.</param>
    private GameObject CreateObject(ChempendiumContent item) {
        GameObject clone = null;

        switch (item.type) {
            case ChempendiumContent.ChemContentType.Title: {
                clone = Instantiate(titleTextPrefab);
                clone.GetComponent<TextMeshProUGUI>().text = item.text;
            }
            break;
            case ChempendiumContent.ChemContentType.Subtitle: {
                // Subtitles reuse the body template with bold styling instead of a template of
                // their own.
                clone = Instantiate(bodyTextPrefab);
                clone.GetComponent<TextMeshProUGUI>().text = item.text;
                clone.GetComponent<TextMeshProUGUI>().fontStyle = FontStyles.Bold;
            }
            break;
            case ChempendiumContent.ChemContentType.Body: {
                clone = Instantiate(bodyTextPrefab);
                clone.GetComponent<TextMeshProUGUI>().text = item.text;
            }
            break;
            case ChempendiumContent.ChemContentType.Image: {
                clone = Instantiate(imagePrefab);
                clone.GetComponentInChildren<Image>().sprite = item.sprite;
            }
            break;
        }

        // A content type not handled above leaves clone null, and this line then raises an
        // exception.
        clone.transform.SetParent(GORightPanelContainer.transform, false);
        return clone;
    }
}
