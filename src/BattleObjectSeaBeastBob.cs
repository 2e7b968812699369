/*
 * Gives the sea beast boss two rolled skills and a way to survive a lethal hit. DoAttack tries the
 * tidal wave roll first and the bubble roll second, records the chosen skill in activeSkill, and
 * DoIsDone passes it to damage calculation. When HP drops to 0 or below, checkHealth looks for a
 * living sea minion; if one exists, the boss destroys it and heals itself instead of dying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleObjectSeaBeastBob : BattleObjectMobs
{
    public SOSkill          skillTidalWave;
    public SOSkill          skillBubbleBurps;
    public SOSkill          skillSeaGourmet;

    /// <summary>
    /// Built in Start from the skill assets, so both are null until Start has run.
    /// </summary>
    private BattleOccurenceCalculation      occurenceBubble;
    private BattleOccurenceCalculation      occurenceTidalWave;
    /// <summary>
    /// Cleared at the start of each DoAttack and read by DoIsDone one second later; null means a
    /// normal attack.
    /// </summary>
    private SOSkill                         activeSkill;

    void Start()
    {
        activeSkill = null;
        occurenceBubble = new BattleOccurenceCalculation(skillBubbleBurps);
        occurenceTidalWave = new BattleOccurenceCalculation(skillTidalWave);
    }

    public override void DoAttack(GameObject targetAttack)
    {
        GameObject finalTargetAttack = targetAttack;
        // Start
        isAttacking = true;
        GetComponent<MobsController>().animator.SetTrigger("DoAttack");

        // Do a skill instead attack
        activeSkill = null;
        if (isConfuse)
        {
            List<GameObject> targetAttacks = new List<GameObject>();
            targetAttacks.Add(targetAttack);
            foreach (var monster in battleManagerDelegate.getAllEnemies())
            {
                if (monster != this.gameObject)
                {
                    targetAttacks.Add(monster);
                }
            }
            finalTargetAttack = targetAttacks[Random.Range(0, targetAttacks.Count)];
        }
        else
        {
            // The bubble roll happens only when the tidal wave roll fails, so tidal wave takes
            // priority.
            if (occurenceTidalWave.DoSkill())
            {
                activeSkill = skillTidalWave;
            }
            else if (occurenceBubble.DoSkill())
            {
                activeSkill = skillBubbleBurps;
            }

            if (activeSkill != null)
            {
                SOSkill skill = activeSkill;
                bool toPettticle = skill.skillTargetType == SkillTargetType.PetticlesOne ||
                   skill.skillTargetType == SkillTargetType.PetticlesAll;

                // Every chosen skill plays its effect on finalTargetAttack, whatever its target
                // type, unlike the base class's Self and Allies cases.
                StartCoroutine(DoSkillVfx(finalTargetAttack, skill.skillBattleVfxSet, skill.skillType,
                        afterEffectDuration: skill.skillDuration, toPettticle: toPettticle));
                Alriria.Core.SingletonMonoBehaviour<BattleSkillLogManager>.shared().
                    AddLog(creatureStats.SOCreature.creatureSprite, skill.GetSkillName(), BattleSkillLogType.BattleSkillLogType_RIGHT);
            }
            else
            {
                StartCoroutine(DoSkillVfx(finalTargetAttack, creatureStats.SOCreature.normalAttackVfxSet, SkillType.Instant));
            }
        }

        if (activeSkill != null)
        {
            PlaySound(activeSkill.skillSFX);
        }
        else
        {
            PlaySound(creatureStats.SOCreature.audioAttack);
        }

        transform.LookAt(finalTargetAttack.transform);
        StartCoroutine(DoIsDone(finalTargetAttack, 1f)); ;
    }

    protected override IEnumerator DoIsDone(GameObject target, float delay)
    {
        yield return new WaitForSeconds(delay);

        cooldownTimeCounter = cooldownTime = creatureStats.ActionSpeed;
        isAttacking = false;
        // Passing activeSkill, which may be null, lets one call cover both skill and normal
        // damage.
        Alriria.Core.Singleton<BattleDamageCalculator>.shared().Calculate(this.gameObject, target, activeSkill);
        transform.LookAt(battleManagerDelegate.mainCharacter.transform);
        isDone();
    }

    private IEnumerator DoKillMinion(GameObject target, float delay)
    {
        yield return new WaitForSeconds(delay);

        // Heals by 9999 after the delay, then refreshes the HUD and clears isBusy so the boss can
        // continue.
        GetComponent<BattleObject>().GetHeal(9999);
        GetComponent<BattleObjectMobs>().hudController.SetHealthPercentage(creatureStats.GetHPPercentage(), true);
        transform.LookAt(battleManagerDelegate.mainCharacter.transform);
        isBusy = false;
    }

    protected override bool checkHealth()
    {
        // An already dead boss reports true straight away.
        if (!isAlive) return true;

        if (creatureStats.Hp <= 0)
        {
            GameObject minnion = GetMinnion();
            if (minnion != null)
            {
                // isBusy is set while the minion is eaten, and DoKillMinion clears it one second
                // later. The method returns false, so the boss is not treated as dead.
                isBusy = true;
                StartCoroutine(DoSkillVfx(minnion, skillSeaGourmet.skillBattleVfxSet, skillSeaGourmet.skillType, afterEffectDuration: skillSeaGourmet.skillDuration));

                transform.LookAt(minnion.transform);
                minnion.GetComponent<BattleObjectMobs>().GetDamage(9999);
                StartCoroutine(DoKillMinion(minnion, 1f));
            }
            else
            {
                DoDead();
                return true;
            }
        }
        else
        {
            DoRecievedDamageAnimation();
        }
        return false;
    }

    private GameObject GetMinnion()
    {
        // Returns the first living enemy whose creature objectID is "Creature.Monster.SeaMinion".
        // Each enemy must carry BattleObjectMobs, since the result of GetComponent is used without
        // a null check.
        foreach (var m in battleManagerDelegate.getAllEnemies())
        {
            BattleObjectMobs bom = m.GetComponent<BattleObjectMobs>();
            if (bom.creatureStats.SOCreature.objectID == "Creature.Monster.SeaMinion" && bom.isAlive)
            {
                return m;
            }
        }
        return null;
    }
}
