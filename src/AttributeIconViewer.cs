/*
 * Sets the Image sprite on this same GameObject to one of six assigned icons, chosen by attribute
 * type.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttributeIconViewer : MonoBehaviour {

    public Sprite iconHP;
    public Sprite iconXP;
    public Sprite iconDamage;
    public Sprite iconSpeed;
    public Sprite iconAccuracy;
    public Sprite iconDefense;

    public void SetType(AttributeType type)
    {
        // The damage icon is the fallback for any type the switch does not list, so every type
        // still gets a sprite.
        Sprite displayIcon = iconDamage;
        switch (type)
        {
            case AttributeType.Experince:
                displayIcon = iconXP;
                break;

            case AttributeType.MaxHp:
            case AttributeType.Hp:
                displayIcon = iconHP;
                break;

            case AttributeType.Accuracy:
                displayIcon = iconAccuracy;
                break;

            case AttributeType.Attack: 
                displayIcon = iconDamage;
                break;

            case AttributeType.Defense: 
                displayIcon = iconDefense;
                break;

            case AttributeType.Speed: 
                displayIcon = iconSpeed;
                break;
        }

        GetComponent<Image>().sprite = displayIcon;
    }


}
