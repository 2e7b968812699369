/*
 * Fills one list row from an ItemWithAmount. It renames the object after the item and sets the
 * icon, the localized description and the quantity text on named children.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListItemObjectScript : MonoBehaviour {

    public void SetIemWithAmount(ItemWithAmount item)
    {
        name = item.item.name;

        transform.FindChild("ItemIcon").GetComponent<Image>().sprite = item.item.itemSprite;
        transform.FindChild("ItemDescription").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue(item.item.name);
        transform.FindChild("ItemValue").GetComponent<Text>().text = item.qty.ToString();
    }
}
