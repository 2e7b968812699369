/*
 * A boss mob that, on each attack, either picks a random target while confused or tries its three
 * skills in a fixed order and falls back to a normal attack. DoAttack chooses the skill and
 * target, starts the visual effects and sound, and starts DoIsDone. A second later DoIsDone resets
 * the cooldown, has BattleDamageCalculator resolve the hit with the stored activeSkill and, after
 * Seismic Pulse, stuns each active petticle of the main character.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alriria.Core;

public class BattleObjectColossal : BattleObjectMobs
{

    public SOSkill skillKnuckleSlam;
    public SOSkill skillEchoingGrowl;
    public SOSkill skillSeismicPulse;

    /// <summary>
    /// One occurrence roll per skill, built in Start from the matching SOSkill.
    /// </summary>
    private BattleOccurenceCalculation occurenceKnuckleSlam;
    private BattleOccurenceCalculation occurenceEchoingGrowl;
    private BattleOccurenceCalculation occurenceSeismicPulse;

    /// <summary>
    /// Set in DoAttack and read again in DoIsDone after the delay, so the calculation uses the
    /// skill chosen for that attack; null means a normal or confused attack.
    /// </summary>
    private SOSkill activeSkill;

    private void Start ()
    {

        activeSkill = null;

        occurenceKnuckleSlam = new BattleOccurenceCalculation (skillKnuckleSlam);
        occurenceEchoingGrowl = new BattleOccurenceCalculation (skillEchoingGrowl);
        occurenceSeismicPulse = new BattleOccurenceCalculation (skillSeismicPulse);
    }

    public override void DoAttack (GameObject targetAttack)
    {
        GameObject finalTarget = targetAttack;

        isAttacking = true;

        GetComponent<MobsController> ().animator.SetTrigger ("DoAttack");

        activeSkill = null;
        // While confused no skill is used: the target is drawn uniformly from the given target
        // plus every enemy except this one, so one target and two other mobs give each a 1 in 3
        // chance.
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

            // Rolls are checked in this order and the first DoSkill returning true wins, so later
            // skills are rolled only when earlier ones return false.
            if (occurenceKnuckleSlam.DoSkill ()) {

                activeSkill = skillKnuckleSlam;
				
            } else if (occurenceEchoingGrowl.DoSkill ()) {

                activeSkill = skillEchoingGrowl;

            } else if (occurenceSeismicPulse.DoSkill ()) {

                activeSkill = skillSeismicPulse;
            }

            if (activeSkill != null) {
                // Self skills play on this object, Allies skills on every enemy from the shared
                // BattleManager, and other skill types on the chosen target.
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

        if (activeSkill == skillSeismicPulse) {
            foreach (GameObject pet in battleManagerDelegate.mainCharacter.GetComponent<BattleObjectPlayer>().GetAllActivePetticle()) {
                pet.GetComponent <PetticleController>().GetStunned();
            }
        }
        transform.LookAt (battleManagerDelegate.mainCharacter.transform);
        isDone ();
    }
}
