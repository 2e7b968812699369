/*
 * Equipment item that carries a list of attribute modifiers, with lookups by attribute type and a
 * text summary of all modifiers. Both lookups scan the list in order and return the first match,
 * so for a duplicated attribute type only the first entry is ever reported. The description builds
 * one line per modifier: the attribute's label, then its signed value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EquipmentItem : SOItem
{
    public List<AttributeModifier> attribute;

    /// <summary>
    /// A missing attribute and a modifier whose value is 0 both yield 0.
    /// </summary>
    public float GetAttributeValue(AttributeType attrType)
    {
        foreach (AttributeModifier mod in attribute)
        {
            if (mod.attribute == attrType)
            {
                return mod.value;
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns null when no modifier has the type, so callers check the result before reading it.
    /// </summary>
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

    public string GetModifierDescription()
    {
        // i counts the modifiers handled so far, which tells the loop whether a line break should
        // follow the current entry.
        int i = 0;
        string desc = string.Empty;
        foreach (AttributeModifier mod in attribute)
        {
            i++;
            switch (mod.attribute)
            {
                case AttributeType.Level:
                    desc += "Level";
                    break;
                case AttributeType.MaxHp:
                    desc += "MaxHp";
                    break;
                case AttributeType.Hp:
                    desc += "Hp";
                    break;
                case AttributeType.Attack:
                    desc += "Attack";
                    break;
                case AttributeType.CritAttack:
                    desc += "CritAttack";
                    break;
                case AttributeType.Defense:
                    desc += "Defense";
                    break;
                case AttributeType.DamageRecived:
                    desc += "Reduce Recieved Damage";
                    break;
                case AttributeType.Accuracy:
                    desc += "Accuracy";
                    break;
                case AttributeType.Speed:
                    desc += "Speed";
                    break;
                case AttributeType.CritChances:
                    desc += "CritChances";
                    break;
                case AttributeType.DodgeChances:
                    desc += "DodgeChances";
                    break;
                // Each status immunity ends its own line and uses continue, which skips the value
                // and separator steps below, so no number is shown for it.
                case AttributeType.StatusFreeze:
                    desc += "Immune to Freeze\n";
                    continue;
                case AttributeType.StatusConfuse:
                    desc += "Immune to Confuse\n";
                    continue;
                case AttributeType.StatusBlind:
                    desc += "Immune to Blind\n";
                    continue;
                case AttributeType.Experince:
                    desc += "Add More Experince";
                    break;
                case AttributeType.GoldIncrease:
                    desc += "Add more gold";
                    break;
                case AttributeType.BondChance:
                    desc += "Increase Bonding chances";
                    break;
            }

            // Only positive values get " +". Negative values carry the minus sign from ToString,
            // and zero gets no sign.
            if (mod.value > 0)
            { 
                desc += " +"; 
            }
            if (mod.valueType == AttributeValueType.PercentageValue)
            {
                // Percentage modifiers are stored as fractions, so 0.25 is scaled by 100 and
                // truncated to "25". No percent sign is added.
                desc += ((int)(mod.value*100)).ToString();
            }
            else
            { 
                // Amount values are truncated toward zero, so 2.9 shows as "2".
                desc += ((int)mod.value).ToString(); 
            }

            // The last entry gets no newline. For example, Attack 5 and Defense 3 give "Attack
            // +5\nDefense +3".
            if (i < attribute.Count)
            {
                desc += "\n";
            }
        }

        return desc;
    }
}
