/*
 * Consumable potion data: cooldown and duration times, a visual effect resource id, and attribute
 * modifiers with lookup helpers. The value lookup and the value-type lookup both go through
 * GetAttributeModifier, which returns the first modifier of the requested type.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PotionItem : SOItem
{
    public float cooldownTime;
    public float durationTime;
    public string visualEffectId;
    public List<AttributeModifier> attribute;

    public GameObject VisualEffect
    {
        get
        {
            // An empty id means the potion has no effect. Otherwise the prefab is loaded
            // synchronously from the battle VFX folder on every read, and the result is null if no
            // GameObject is found there.
            if (visualEffectId == string.Empty)
            {
                return null;
            }
            return Resources.Load("Prefabs/Battle/VFX/" + visualEffectId) as GameObject;
        }
    }

    public AttributeModifier GetAttributeModifier(AttributeType attrType)
    {
        foreach (AttributeModifier mod in attribute)
        {
            if (mod.attribute == attrType)
            {
                return mod;
            }
        }
        return null;
    }

    /// <summary>
    /// With no matching modifier, the defaults are the amount value type here and a value of 0 in
    /// GetAttributeValue.
    /// </summary>
    public AttributeValueType GetAttributeValueType(AttributeType attrType)
    {
        if (GetAttributeModifier(attrType) != null)
        {
            return GetAttributeModifier(attrType).valueType;
        }
        return AttributeValueType.AmountValue;
    }

    public float GetAttributeValue(AttributeType attrType)
    {
        if (GetAttributeModifier(attrType) != null)
        {
            return GetAttributeModifier(attrType).value;
        }
        return 0;
    }

    public string GetUniqueKey()
    {
        string itemName = GetItemName();
        // Drops the last space-separated word, then removes apostrophes and spaces and lowercases
        // the rest. "Healer's Small Potion 2" becomes "healerssmallpotion", and a one-word name is
        // kept whole.
        int index = itemName.LastIndexOf(" ");
        string itemKey = index < 0 ? itemName : itemName.Substring(0, index);

        itemKey = itemKey.Replace("'", string.Empty);
        itemKey = itemKey.Replace(" ", string.Empty);
        itemKey = itemKey.ToLower();

        return itemKey;
    }
}
