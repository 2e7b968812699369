using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Summary: This class represents a Chempendium item being displayed in the tab.
/// </summary>
public class ChempendiumItemViewer : MonoBehaviour {
    /// <summary>
    /// Thumbnail entry in the list; it raises Clicked so the container can open the detail page.
    /// </summary>
    public GameObject GOImage;      // The image view gameobject
    public GameObject GOTitle;      // The title view gameobject
    private Image itemImage;

    public SOChemContent content {
        get;
        private set;
    }

    private TextMeshProUGUI titleText;

    public delegate void ClickedEventHandler(GameObject sender);    // The Clicked event handler

    /// <summary>
    /// The triger on Clicked
    /// </summary>
    public event ClickedEventHandler Clicked;

    /// <summary>
    /// Awake called
    /// </summary>
    public void Awake() {
        // References are cached in Awake, so Init must not run before the object has awoken.
        itemImage = GOImage.GetComponent<Image>();
        titleText = GOTitle.GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Initialize the control
    /// </summary>
    /// <param name="soContent">The <see cref="SOChemContent"/> to display.</param>
    public void Init(SOChemContent soContent) {
        content = soContent;

        itemImage.sprite = soContent.thumbImage;
        titleText.text = soContent.GetItemName();
    }

    /// <summary>
    /// Trigger the Clicked event
    /// </summary>
    public void OnClicked() {
        // Does nothing when no container has subscribed.
        Clicked?.Invoke(gameObject);
    }
}
