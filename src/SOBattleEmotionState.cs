/*
 * A battle emotion type paired with a list of attribute modifiers.
 */
using System.Collections.Generic;

[System.Serializable]
public class SOBattleEmotionState : BaseObject
{
    public BattleEmotionType battleEmotionType;
    public List<AttributeModifier> attribute;
}
