/*
 * Gives battle attribute values their emotion effect, using the SOBattleEmotionState assets loaded
 * once at construction. Each emotion type has a list of AttributeModifier entries. The entries
 * that match the requested attribute are applied to the base value in list order.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;

public class BattleEmotionManager : Singleton<BattleEmotionManager> 
{
    SOBattleEmotionState[] battleEmotionList;

	public BattleEmotionManager () 
    {
        battleEmotionList = Resources.LoadAll<SOBattleEmotionState>("GameAsset/BattleEmotion");
	}

    /// <summary>
    /// Returns the list of the first state whose type matches. None, or a type with no asset, gives
    /// an empty list.
    /// </summary>
    List<AttributeModifier> GetModdifierByEmotionType(BattleEmotionType type)
    {
        if (type == BattleEmotionType.None)
        {
            return new List<AttributeModifier>();
        }

        foreach(SOBattleEmotionState emotionState in battleEmotionList)
        {
            if (emotionState.battleEmotionType == type)
            {
                return emotionState.attribute;
            }
        }

        return new List<AttributeModifier>();
    }

    /// <summary>
    ///  Calculate emotion effect for battle target petticle
    /// </summary>
    /// <param name="type">Battle Attribute Type</param>
    /// <param name="emotionType">Emotion type when battle start</param>
    /// <param name="baseValue">Base value of target attribute</param>
    /// <returns>Percentage Value</returns>
    public float CalculateEmotionEffect(AttributeType type, BattleEmotionType emotionType, float baseValue)
    {
        float resultValue = baseValue;
        List<AttributeModifier> targetEmotionModifier = GetModdifierByEmotionType(emotionType);

        foreach(AttributeModifier modifier in targetEmotionModifier)
        {
            if (modifier.attribute == type)
            {
                switch(modifier.valueType)
                {
                    case AttributeValueType.AmountValue:
                        resultValue += modifier.value;
                        break;
                    case AttributeValueType.PercentageValue:
                        resultValue = ((modifier.value * resultValue) / 100);
                        break;
                }
            }
        }
        return resultValue;
    }

}
