/*
 * A mob that tries Combust, then Cursed, falling back to a normal attack, or attacks a random
 * target while confused. It remembers the last damage value it received, and when that hit leaves
 * its Hp at 0 or below it strikes the main character for half of that value before dying. DoIsDone
 * waits out the delay, resets the cooldown, resolves the hit with activeSkill through
 * BattleDamageCalculator and faces the main character before isDone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alriria.Core;

public class BattleObjectEvilMetha : BattleObjectMobs
{

    public SOSkill skillCombust;
    public SOSkill skillCursed;

    private BattleOccurenceCalculation occurenceCombust;
    private BattleOccurenceCalculation occurenceCursed;

    /// <summary>
    /// Set in DoAttack and read in DoIsDone after the delay; null means a normal or confused
    /// attack.
    /// </summary>
    private SOSkill activeSkill;

    /// <summary>
    /// Stored by GetDamage before the base call so checkHealth, which the base GetDamage calls, can
    /// read it.
    /// </summary>
    int lastDamage;

    private void Start ()
    {

        activeSkill = null;

        occurenceCombust = new BattleOccurenceCalculation (skillCombust);
        occurenceCursed = new BattleOccurenceCalculation (skillCursed);
		
    }

    public override void DoAttack (GameObject targetAttack)
    {
        GameObject finalTarget = targetAttack;

        isAttacking = true;

        GetComponent<MobsController> ().animator.SetTrigger ("DoAttack");

        activeSkill = null;
        // While confused no skill is used and the target is picked uniformly among the given
        // target and every enemy except this one.
        if (isConfuse) { //if confuse active
            List<GameObject> list = new List<GameObject> ();
            list.Add (targetAttack);
            foreach (GameObject enemy in battleManagerDelegate.getAllEnemies()) {
                if (enemy != (gameObject)) {
                    list.Add (enemy);
                }
            }
            finalTarget = list [Random.Range (0, list.Count)];
        } else {

            // Combust is rolled first; Cursed is rolled only when that roll returns false.
            if (occurenceCombust.DoSkill ()) {

                activeSkill = skillCombust;
				
            } else if (occurenceCursed.DoSkill ()) {

                activeSkill = skillCursed;
            }

            if (activeSkill != null) {
                // Self skills play on this object, Allies skills on each enemy, other types on
                // finalTarget.
                if (activeSkill.skillTargetType == SkillTargetType.Self) {

                    StartCoroutine (DoSkillVfx (gameObject, activeSkill.skillBattleVfxSet, activeSkill.skillType, activeSkill.skillDuration, false, false));

                } else if (activeSkill.skillTargetType == SkillTargetType.Allies) {
					

                    foreach (GameObject enemy in SingletonMonoBehaviour<BattleManager>.shared().getAllEnemies()) {
                        StartCoroutine (DoSkillVfx (enemy, activeSkill.skillBattleVfxSet, activeSkill.skillType, activeSkill.skillDuration, false, false));
						
                    }
					
                } else {
					
                    StartCoroutine (DoSkillVfx (finalTarget, activeSkill.skillBattleVfxSet, activeSkill.skillType, activeSkill.skillDuration, false, true));
                }

                SingletonMonoBehaviour<BattleSkillLogManager>.shared().AddLog (creatureStats.SOCreature.creatureSprite, activeSkill.GetSkillName(), BattleSkillLogType.BattleSkillLogType_RIGHT);
            } else {
                StartCoroutine (DoSkillVfx (finalTarget, creatureStats.SOCreature.normalAttackVfxSet, SkillType.Instant, 0, false, true));
            }
        }


        if (activeSkill != null) {
			
            PlaySound (activeSkill.skillSFX);
        } else {
			
            PlaySound (creatureStats.SOCreature.audioAttack);
        }


        transform.LookAt (finalTarget.transform);

        StartCoroutine (DoIsDone (finalTarget, 1));
    }

    override protected IEnumerator DoIsDone (GameObject target, float delay)
    {
        yield return new WaitForSeconds (delay);

        cooldownTime = cooldownTimeCounter = creatureStats.ActionSpeed;
        isAttacking = false;

        Singleton<BattleDamageCalculator>.shared().Calculate (gameObject, target, activeSkill);

		

        transform.LookAt (battleManagerDelegate.mainCharacter.transform);
        isDone ();
    }

    public override bool GetDamage (int damage)
    {
        lastDamage = damage;
        return base.GetDamage (damage);
    }

    protected override bool checkHealth ()
    {
        if (isAlive == false) {
            return (true);
        }
        if (creatureStats.Hp <= 0) {

            // Half the killing hit, truncated toward zero, goes to the main character before
            // DoDead runs: a final hit of 35 deals 17.
            SingletonMonoBehaviour<BattleManager>.shared ().mainCharacter.GetComponent<BattleObject> ().GetDamage ((int)(lastDamage * .5f));

            DoDead ();
            return (true);
        } else {
            DoRecievedDamageAnimation ();
        }
		
        return (false);
    }
}
