/*
 * A timed statistic change driven either by a skill asset or by a PotionItem. Listeners learn
 * about it through two events: status true when the change is applied (and reapplied) and false
 * when it expires. Both ExecuteSkill overloads set the timers, call the base ExecuteSkill and
 * apply the change once right away. Update reapplies the change every interval for gradual skills
 * and, at expiry, raises the false events before removing the component.
 */
using UnityEngine;

public class BattleSkill_StatisticChange : BaseBattleSkill
{
    public delegate void BattleSkillStatisticChangeDelegate(BattleSkill_StatisticChange controller, SOSkill soSkill, bool status);
    public event BattleSkillStatisticChangeDelegate BattleSkill_OnSkillStatisticChange;

    public delegate void BattleItemStatisticChangeDelegate(BattleSkill_StatisticChange controller, PotionItem item, bool status);
    public event BattleItemStatisticChangeDelegate BattleSkill_OnItemStatisticChange;

    public PotionItem potionItem;
    public GameObject skillEffectIcon;

    private float durationCounter;
    private float intervalCounter;
    /// <summary>
    /// Set only when the skill has a positive interval. It stays false for potions, so a potion is
    /// applied and consumed once.
    /// </summary>
    private bool isGradually;

    void Awake()
    {
        intervalCounter = 0;
    }

    public override void ExecuteSkill(SOSkill pSoSkill, GameObject source)
    {
        durationCounter = pSoSkill.skillDuration;

        // With an interval of 0 or less the change is applied once. A positive interval makes it
        // raise the apply event again at each interval.
        if (pSoSkill.skillInterval > 0)
        {
            intervalCounter = pSoSkill.skillInterval;
            isGradually = true;
        }

        base.ExecuteSkill(pSoSkill, source);
        // Applied after the base call so that soSkill and sourceObject are already set when
        // DoSkill reads them.
        DoSkill();
    }

    public void ExecuteSkill(PotionItem item, GameObject source)
    {
        potionItem = item;

        durationCounter = potionItem.durationTime;

        // A null skill leaves soSkill null, so only the item event fires for this effect.
        base.ExecuteSkill(null, source);
        DoSkill();
    }

    private void DoSkill()
    {
        if (potionItem != null)
        {
            // The source must carry a BattleObjectPlayer, and the potion is consumed on each
            // DoSkill call.
            sourceObject.GetComponent<BattleObjectPlayer>().ConsumePotion(potionItem);
        }

        if (BattleSkill_OnSkillStatisticChange != null && soSkill != null)
        {
            BattleSkill_OnSkillStatisticChange.Invoke(this, soSkill, true);
        }

        if (BattleSkill_OnItemStatisticChange != null && potionItem != null)
        {
            BattleSkill_OnItemStatisticChange.Invoke(this, potionItem, true);
        }
    }

    public void ResetDuration(float duration)
    {
        // This only extends the effect: with 2 s left, ResetDuration(5) gives 5 s, while
        // ResetDuration(1) leaves 2 s.
        if(duration > durationCounter)
        {
            durationCounter = duration;
        }
    }

    public override void StopSkill()
    {
        durationCounter = 0;
    }

    void Update()
    {
        if(!isActive)
        {
            return;
        }

        if(isGradually)
        {
            intervalCounter -= Time.deltaTime;
            if (intervalCounter <= 0)
            {
                intervalCounter = soSkill.skillInterval;
                DoSkill();
            }
        }

        durationCounter -= Time.deltaTime;
        if(durationCounter <= 0)
        {
            // At expiry, listeners get status false for whichever source drove the effect, and
            // then the component removes itself.
            if (BattleSkill_OnSkillStatisticChange != null && soSkill != null)
            {
                BattleSkill_OnSkillStatisticChange.Invoke(this, soSkill, false);
            }

            if (BattleSkill_OnItemStatisticChange != null && potionItem != null)
            {
                BattleSkill_OnItemStatisticChange.Invoke(this, potionItem, false);
            }

            RemoveSkill();
        }
    }
}
