/*
 * Shows the selected item's image, name and description, plus an optional action button whose
 * click is raised again as onButtonClicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core.Util;

public class InventoryItemDetailViewer : MonoBehaviour {

    public GameObject itemButton;
    public Image itemImage;
    public Text itemName;
    public Text itemDescription;

    public delegate void InventoryItemDetailDelegate(InventoryItemDetailViewer sender);
    public event InventoryItemDetailDelegate onButtonClicked;

    SOItem item;
    /// <summary>
    /// A plain stored value; setting it does not redraw anything.
    /// </summary>
    public SOItem Item {
        get { return item; }
        set { item = value; }
    }

    // Use this for initialization
    void Awake () {
        itemButton.GetComponent<Button>().onClick.AddListener(OnButtonClicked);
    }

    void OnButtonClicked() {
        if (onButtonClicked != null)
            onButtonClicked(this);
    }

    /// <summary>
    /// A fully transparent color hides the image, and the action button is hidden as well.
    /// </summary>
    public void Reset() {
        itemImage.sprite = null;
        itemImage.color = new Color(0, 0, 0, 0);
        itemName.text = string.Empty;
        itemDescription.text = string.Empty;

        itemButton.SetActive(false);
    }

    /// <summary>
    /// An empty string hides the button. A null text is not equal to string.Empty, so it shows the
    /// button with an empty label.
    /// </summary>
    public void SetTextForButton(string text) {
        if (text == string.Empty) {
            this.itemButton.SetActive(false);
            return;
        }

        this.itemButton.SetActive(true);
        itemButton.GetComponentInChildren<Text>().text = text;
    }
}
