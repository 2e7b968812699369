/*
 * Fills a requirement detail box with an item's sprite, plus its name and description looked up
 * through LanguageManager by the item's keys.
 */
using UnityEngine;
using UnityEngine.UI;


public class ItemRequirementDetailHandler : MonoBehaviour
{
    public Image itemImage;
    public Text itemName;
    public Text itemDescription;

    public void SetItem(SOItem item)
    {
        
        itemImage.sprite = item.itemSprite;
        itemName.text = SmartLocalization.LanguageManager.Instance.GetTextValue(item.objectID);
        itemDescription.text = SmartLocalization.LanguageManager.Instance.GetTextValue(item.itemDescriptionKey);
    }

}
