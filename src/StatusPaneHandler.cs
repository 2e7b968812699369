/*
 * Status pane for the party member Roub. It keeps the weapon slot's image in step with the
 * equipped weapon, applies equipment and potions through PartyManager, and tests whether a screen
 * point lies over the portrait or the weapon slot.
 */
using UnityEngine;
using Alriria.Core;
using UnityEngine.UI;

public class StatusPaneHandler : MonoBehaviour {

    public GameObject RoubPortrait;
    public GameObject WeaponSlot;
    Image WeaponImage;

    private void Awake()
    {
        // GetComponentsInChildren includes the slot's own Image, so index 1 is the second Image
        // found, and the slot needs at least two.
        WeaponImage = WeaponSlot.GetComponentsInChildren<Image>()[1];
    }

    public void UpdateWeaponImage()
    {
        PlayerCreatureModel pcm = PartyManager.shared().GetRoubStatistic();

        if (pcm == null)
            return;

        // With no weapon the sprite is null, and the image then turns fully transparent instead of
        // showing a blank white box.
        Sprite itemSprite = pcm.Weapon ? pcm.Weapon.itemSprite : null;
        // Sprite and colour are written only when the weapon's sprite differs from the one shown.
        if (WeaponImage.sprite != itemSprite)
        {
            WeaponImage.sprite = itemSprite;
            WeaponImage.color = WeaponImage.sprite ? Color.white : new Color(0, 0, 0, 0);
        }
    }

    public void EquipItem(EquipmentItem item)
    {
        PlayerCreatureModel pcm = (PartyManager.shared().GetMemberStatistic("Roub") as PlayerCreatureModel);
        pcm.Weapon = item;
    }

    public void ConsumeItem(PotionItem item)
    {
        PartyManager.shared().GetMemberStatistic("Roub").Consume(item);
    }

    public void SetIsRoubHighlighted(bool value)
    {
    }

    public void SetIsWeaponHighlighted(bool value)
    {

    }

    public bool isMouseHoverOnRoub(Vector2 mousePosition)
    {
        return isMouseHover(RoubPortrait, mousePosition);
    }

    public bool isMouseHoverOnWeapon(Vector2 mousePosition)
    {
        return isMouseHover(WeaponSlot, mousePosition);
    }


    /// <summary>
    /// Treats the RectTransform position as the centre of the rect and uses its unscaled size,
    /// which assumes a centred pivot. At (400,300) with a size of 100x50, points from x 350 to 450
    /// and y 275 to 325 count as over.
    /// </summary>
    private bool isMouseHover(GameObject obj, Vector2 mousePosition)
    {
        Vector2 objPivot = obj.GetComponent<RectTransform>().position;
        Rect objRect = obj.GetComponent<RectTransform>().rect;

        Rect MouseOverArea = new Rect(
            objPivot.x - (objRect.width / 2f), 
            objPivot.y - (objRect.height / 2f), 
            objRect.width, 
            objRect.height
        );
        return MouseOverArea.Contains(mousePosition);
    }

}
