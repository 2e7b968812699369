/*
 * A timed effect that deals targetDamage to its own BattleObject every skillInterval seconds until
 * skillDuration has passed. ExecuteSkill loads both timers, adds a status icon to the mob's or
 * player's HUD when the skill has a sprite, and then activates through the base class. Update
 * counts both timers down, and at expiry it destroys the icon and removes this component.
 */
using UnityEngine;


public class BattleSkill_DamageOverTime : BaseBattleSkill
{
    private float durationCounter;
    private float intervalCounter;

    private GameObject statusIcon;
    public int targetDamage;

    public override void ExecuteSkill(SOSkill pSoSkill, GameObject source)
    {
        durationCounter = pSoSkill.skillDuration;
        intervalCounter = pSoSkill.skillInterval;

        // This local shadows the inherited field. The field used by DoSkill is set only by
        // base.ExecuteSkill below.
        BattleObject battleObject = GetComponent<BattleObject>();

        statusIcon = null;
        if (pSoSkill.skillSpriteIcon != null)
        {
            if (battleObject is BattleObjectMobs)
            {
                statusIcon = (battleObject as BattleObjectMobs).hudController.AddStatusEffect(pSoSkill.skillSpriteIcon);
            }
            else if (battleObject is BattleObjectPlayer)
            {
                statusIcon = (battleObject as BattleObjectPlayer).hudController.AddStatusEffect(pSoSkill.skillSpriteIcon);
            }

            if (statusIcon != null)
            {
                statusIcon.name = pSoSkill.objectID;
            }
        }

        // The base call comes last and sets isActive, so ticking starts on the next Update.
        base.ExecuteSkill(pSoSkill, source);
    }

    void Update()
    {
        if(!isActive)
        {
            return;
        }

        // The interval check runs before the duration check. With interval 1 and duration 3,
        // damage lands at about 1, 2 and 3 seconds, and the third tick comes in the same frame in
        // which the effect ends.
        intervalCounter -= Time.deltaTime;
        if (intervalCounter <= 0)
        {
            intervalCounter = soSkill.skillInterval;
            DoSkill();
        }

        durationCounter -= Time.deltaTime;
        if (durationCounter <= 0)
        {
            if (statusIcon != null)
            {
                Destroy(statusIcon);
            }

            RemoveSkill();
        }
    }

    private void DoSkill()
    {
        // The amount comes from the public targetDamage field, not from the skill asset.
        battleObject.GetDamage(targetDamage);
    }

    public override void StopSkill()
    {
        // Zeroing the duration makes the next Update remove the effect. An interval tick due in
        // that same frame still fires first.
        durationCounter = 0;
    }
}
