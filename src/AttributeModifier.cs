/*
 * Holds one stat bonus as a target attribute, a flat-or-percentage flag and a number, and turns it
 * into an amount or a display label.
 */
using System;using UnityEngine;

[Serializable]
public class AttributeModifier
{
    public AttributeType attribute;
    public AttributeValueType valueType;
    public float value;

    public float CalculateValue(float baseValue)
    {
        float returnedValue = this.value;
        if (this.valueType == AttributeValueType.PercentageValue)
        {
            // Percentage values are out of 100, so base 200 with value 15 gives 30.
            returnedValue = (baseValue * this.value) / 100f;
        }
        return returnedValue;
    }

    public override string ToString()
    {
        // Only positive values get a plus sign, so 15 with a percentage shows as "+15% Attack".
        var returnedValue = (this.value > 0 ? "+" : string.Empty) + this.value;
        switch (this.valueType)
        {
            case AttributeValueType.AmountValue:
                returnedValue += " ";
                break;
            case AttributeValueType.PercentageValue:
                returnedValue += "% ";
                break;
        }
        returnedValue += this.attribute.ToString();
        return returnedValue;
    }

}
