/*
 * A timed status effect tied to a skill asset. It raises BattleSkill_OnStatusChange with true when
 * started and false when it expires. Visual effects registered through AddEffect are stopped at
 * expiry, and then the component removes itself. ResetDuration can only lengthen the time left,
 * and StopSkill ends the effect on the next Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleSkill_StatusChange : BaseBattleSkill
{
    public delegate void BaseBattleSkillDelegate(BattleSkill_StatusChange controller, SOSkill soSkill, bool status);
    public event BaseBattleSkillDelegate BattleSkill_OnStatusChange;

    public GameObject skillEffectIcon;

    private float durationCounter;

    public List<GameObject> allActiveEffect;

    private void Awake()
    {
        allActiveEffect = new List<GameObject>();
    }

    public override void ExecuteSkill(SOSkill pSoSkill, GameObject source)
    {
        durationCounter = pSoSkill.skillDuration;

        // The event is raised after the base call, so listeners see soSkill set. Only handlers
        // subscribed before this call receive the start notification.
        base.ExecuteSkill(pSoSkill, source);

        if (BattleSkill_OnStatusChange != null)
        {
            BattleSkill_OnStatusChange.Invoke(this, soSkill, true);
        }
    }

    public void ResetDuration(float duration)
    {
        // Only extends: a shorter duration than the time remaining is ignored.
        if (duration > durationCounter)
        {
            durationCounter = duration;
        }
    }

    public void AddEffect(GameObject effect)
    {
        allActiveEffect.Add(effect);
    }

    public override void StopSkill()
    {
        durationCounter = 0;
    }

    void StopEffect()
    {
        foreach (GameObject vfx in allActiveEffect)
        {
            // Entries that have been destroyed, or that have no VfxSkillBase, are skipped.
            if(vfx != null && vfx.GetComponent<VfxSkillBase>() != null)
            {
                vfx.GetComponent<VfxSkillBase>().StopVfx();
            }
        }
    }

    void Update()
    {
        if (!isActive)
        {
            return;
        }

        durationCounter -= Time.deltaTime;
        if (durationCounter <= 0)
        {
            // At expiry the order is: listeners are told false, the effects are stopped, then this
            // component is destroyed.
            if (BattleSkill_OnStatusChange != null)
            {
                BattleSkill_OnStatusChange.Invoke(this, soSkill, false);
            }

            StopEffect();
            RemoveSkill();
        }
    }
}
