/*
 * A mob that tries Explosion, then Cold Touch, and otherwise makes a normal attack, or attacks a
 * random target while confused. Unlike the other mobs shown, it tells DoSkillVfx whether the skill
 * targets petticles. DoIsDone, after the delay, resets the cooldown from ActionSpeed, lets
 * BattleDamageCalculator resolve the hit with activeSkill and turns back toward the main character
 * before isDone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alriria.Core;

public class BattleObjectEvilEtha : BattleObjectMobs
{

    public SOSkill skillExplosion;
    public SOSkill skillColdTouch;

    private BattleOccurenceCalculation occurenceExplosion;
    private BattleOccurenceCalculation occurenceColdTouch;

    /// <summary>
    /// Kept between DoAttack and DoIsDone so the delayed damage calculation uses this attack's
    /// skill; null stands for a normal or confused attack.
    /// </summary>
    private SOSkill activeSkill;

    private void Start ()
    {

        activeSkill = null;

        occurenceExplosion = new BattleOccurenceCalculation (skillExplosion);
        occurenceColdTouch = new BattleOccurenceCalculation (skillColdTouch);
		
    }

    public override void DoAttack (GameObject targetAttack)
    {
        GameObject finalTarget = targetAttack;

        isAttacking = true;

        GetComponent<MobsController> ().animator.SetTrigger ("DoAttack");
        
        activeSkill = null;
        // Confusion skips skills; the target is picked uniformly among the given target and every
        // enemy except this one, so with three other enemies each of the four has a 1 in 4 chance.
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

            // Explosion is rolled first; Cold Touch is rolled only if that roll returns false.
            if (occurenceExplosion.DoSkill ()) {

                activeSkill = skillExplosion;
				
            } else if (occurenceColdTouch.DoSkill ()) {

                activeSkill = skillColdTouch;
				
            }


            if (activeSkill != null) {
                // True for PetticlesOne and PetticlesAll target types and passed to every
                // DoSkillVfx call below.
                bool isSkillToPetticle = (activeSkill.skillTargetType == SkillTargetType.PetticlesOne 
                    || activeSkill.skillTargetType == SkillTargetType.PetticlesAll) ? true : false;
				
                if (activeSkill.skillTargetType == SkillTargetType.Self) {

                    StartCoroutine (DoSkillVfx (gameObject, activeSkill.skillBattleVfxSet, activeSkill.skillType, activeSkill.skillDuration, isSkillToPetticle, false));

                } else if (activeSkill.skillTargetType == SkillTargetType.Allies) {
					

                    foreach (GameObject enemy in SingletonMonoBehaviour<BattleManager>.shared().getAllEnemies()) {
                        StartCoroutine (DoSkillVfx (enemy, activeSkill.skillBattleVfxSet, activeSkill.skillType, activeSkill.skillDuration, isSkillToPetticle, false));
						
                    }
					
                } else {
					
                    StartCoroutine (DoSkillVfx (finalTarget, activeSkill.skillBattleVfxSet, activeSkill.skillType, activeSkill.skillDuration, isSkillToPetticle, true));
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

        // Damage is resolved one second later in DoIsDone, not here.
        StartCoroutine (DoIsDone (finalTarget, 1));
    }

    override protected IEnumerator DoIsDone (GameObject target, float delay)
    {
        yield return new WaitForSeconds (delay);

        // Cooldown restarts only after the delay, from the creature's current ActionSpeed.
        cooldownTime = cooldownTimeCounter = creatureStats.ActionSpeed;
        isAttacking = false;

        Singleton<BattleDamageCalculator>.shared().Calculate (gameObject, target, activeSkill);

		

        transform.LookAt (battleManagerDelegate.mainCharacter.transform);
        isDone ();
    }
}
