/*
 * Shows a creature attribute as an icon by putting the sprite assigned to that attribute on this
 * object's Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreatureAttributeViewer : MonoBehaviour
{
    public Sprite iconDamage;
    public Sprite iconSpeed;
    public Sprite iconAccuracy;
    public Sprite iconDefense;

    public void SetType(CreatureAttributeType type)
    {
        // Damage is the default, so a value that matches none of the cases below still shows the
        // damage icon.
        var sprite = iconDamage;

        switch (type)
        {
            case CreatureAttributeType.Accuracy:
                sprite = iconAccuracy;
                break;
            case CreatureAttributeType.Damage:
                sprite = iconDamage;
                break;
            case CreatureAttributeType.Defense:
                sprite = iconDefense;
                break;
            case CreatureAttributeType.Speed:
                sprite = iconSpeed;
                break;
        }

        GetComponent<Image>().sprite = sprite;
    }
}
