/*
 * Common base component for battle skill effects attached to a battle object. ExecuteSkill records
 * the source, the skill asset and the BattleObject on the same GameObject, and it sets isActive,
 * which the Update loops in derived classes wait for. StopSkill is empty here, and derived classes
 * override it.
 */
using UnityEngine;

public class BaseBattleSkill : MonoBehaviour
{

    public GameObject sourceObject;

    protected BattleObject battleObject;
    protected SOSkill soSkill;
    protected bool isActive;

    public virtual void ExecuteSkill(SOSkill pSoSkill, GameObject source)
    {
        sourceObject = source;
        battleObject = GetComponent<BattleObject>();

        soSkill = pSoSkill;

        isActive = true;
    }

    public SOSkill GetSkill()
    {
        return soSkill;
    }

    public AttributeType GetSkillModifier()
    {
        if (soSkill != null)
        {
            return soSkill.skillModifier;
        }

        // kLENGTH is returned when no skill asset is set, for example for a potion-driven effect.
        return AttributeType.kLENGTH;
    }

    public virtual void StopSkill()
    {
        
    }


    public void RemoveSkill()
    {
        // This destroys only this component. The GameObject it sits on is kept.
        Destroy(this);
    }

    public override string ToString()
    {
        string str = string.Empty;

        // Throws if soSkill is null, as it is for potion-driven effects.
        str += soSkill.objectID + " | " + soSkill.skillType;

        return str;
    }
}
