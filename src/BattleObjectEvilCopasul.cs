/*
 * A mob whose only skill, Cursed, is tried only while an Evil Argabo is among the enemies and is
 * then aimed at that Argabo; otherwise it makes a normal attack, or attacks a random target while
 * confused. DoIsDone waits out the delay, resets the cooldown, resolves the hit through
 * BattleDamageCalculator with the stored activeSkill and faces the main character again before
 * calling isDone. Every hit it receives is handled as 1 damage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alriria.Core;

public class BattleObjectEvilCopasul : BattleObjectMobs
{
    
    public SOSkill skillCursed;

  
    private BattleOccurenceCalculation occurenceCursed;

    /// <summary>
    /// Chosen in DoAttack and read in DoIsDone a second later; null means a normal or confused
    /// attack.
    /// </summary>
    private SOSkill activeSkill;

    private void Start ()
    {
        activeSkill = null;


        occurenceCursed = new BattleOccurenceCalculation (skillCursed);
    }

    public override void DoAttack (GameObject targetAttack)
    {
        GameObject finalTarget = targetAttack;

        isAttacking = true;

        GetComponent<MobsController> ().animator.SetTrigger ("DoAttack");

        activeSkill = null;
        // While confused the target is drawn uniformly from the given target and every enemy other
        // than this one, and no skill is used.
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
            // The Cursed roll happens only when an Argabo is found; a successful roll also
            // redirects the attack from targetAttack to the Argabo.
            GameObject argabo = GetArgabo ();
            if (argabo != null) {
				
                if (occurenceCursed.DoSkill ()) {
                    finalTarget = argabo;
                    activeSkill = skillCursed;
				
                }
            }

            // Self skills play on this object, Allies skills on each enemy, anything else on
            // finalTarget.
            if (activeSkill != null) {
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

    /// <summary>
    /// The incoming amount is replaced by 1, so a 50-damage hit and a negative miss value both
    /// reach the base as a 1-damage hit.
    /// </summary>
    public override bool GetDamage (int damage)
    {
        return (base.GetDamage (1));
    }

    /// <summary>
    /// Returns the first enemy whose creature objectID matches the Evil Argabo id, or null when
    /// none is present.
    /// </summary>
    private GameObject GetArgabo ()
    {
        foreach (GameObject enemy in SingletonMonoBehaviour<BattleManager>.shared().getAllEnemies()) {
            if (enemy.GetComponent<BattleObjectMobs> ().creatureStats.SOCreature.objectID == "Creature.Monster.EvilArgabo") {
                return enemy;
            }
        }

        return null;
    }
}
