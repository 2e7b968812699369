/*
 * Turns the Toggle on this object and EventSystem focus into two events that pass this handler,
 * polling focus every physics step; Item holds the SOItem it shows.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class ShopItemHandler : MonoBehaviour {

    public Image itemImage;

    SOItem item;
    public SOItem Item {
        get {
            return item;
        }
        set {
            item = value;
        }
    }

    public delegate void ItemSelectedDelegate(ShopItemHandler sender);
    public event ItemSelectedDelegate onItemSelected;   // event when this item is confirmed / activated
    public event ItemSelectedDelegate onHighlight;      // event when this item is highlighted (focused on with D-pad)

    bool isOnHighlighted = false;

    void Awake() {
        // Needs a Toggle on the same GameObject.
        GetComponent<Toggle>().onValueChanged.AddListener(OnItemSelected);
    }

    void OnItemSelected(bool value) {
        // Turning the toggle off raises nothing.
        if (value && onItemSelected != null) {
            onItemSelected(this);
        }
    }

    void FixedUpdate() {
        if (EventSystem.current.currentSelectedGameObject == gameObject) {  // this script is selected
            // The flag makes onHighlight fire once per focus gain, not every FixedUpdate.
            if (!isOnHighlighted) {
                isOnHighlighted = true;
                if (onHighlight != null) {
                    onHighlight(this);
                }
            }
        } else {
            // Clearing on focus loss lets the next refocus fire again.
            isOnHighlighted = false;
        }
    }
}
