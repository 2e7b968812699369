/*
 * Runs a monster's side of a battle: a per-frame countdown, an attack with optional skill, staged
 * visual effects, delayed damage, and death. StartBattle arms the countdown and builds the HUD.
 * UpdateBattleTime counts down each frame and calls DoReady at zero, which queues an attack on the
 * main character with the battle manager. DoAttack picks the real target and whether a skill
 * fires, then starts DoSkillVfx and DoIsDone. DoIsDone applies damage after a delay and restarts
 * the countdown. The cooldown fields, isAttacking and isSkillActive are shared across these steps,
 * and hudController must exist before any heal, damage or status callback reaches it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MobsController))]
public class BattleObjectMobs : BattleObject
{
    /// <summary>
    /// StartBattle instantiates this prefab and expects it to carry a MobsHUDController.
    /// </summary>
    public GameObject                       hudControllerPrefab;            // Prefab
    /// <summary>
    /// Stays unset until StartBattle runs; GetHeal, DoDamageAnimation and both status callbacks
    /// dereference it.
    /// </summary>
    public MobsHUDController                hudController;
    public BattlePointerObject              battlePointerObject;
    public bool                             isAttacking = false;
    public bool                             isOnBattle = false;

    private Animator                        battleCircleAnimator            = null;
    /// <summary>
    /// The counter holds the seconds left before the next ready, and cooldownTime holds the full
    /// length of the current countdown; GetCooldownPercentage divides one by the other.
    /// </summary>
    protected float                         cooldownTimeCounter             = 0;
    protected float                         cooldownTime                    = 0;
    /// <summary>
    /// Set in DoAttack and read again in DoIsDone one second later, so the damage step uses the
    /// same skill decision as the effects.
    /// </summary>
    protected bool                          isSkillActive                   = false;

    /// <summary>
    /// The getter returns null when the model is not a MobsCreatureModel, and the setter also hands
    /// any non-null model to the StatsViewer on this object.
    /// </summary>
    public MobsCreatureModel creatureStats
    {
        get
        {
            return creatureModel as MobsCreatureModel;
        }

        set
        {
            creatureModel = value;
            if (creatureModel != null)
            {
                GetComponent<StatsViewer>().creatureModel = creatureModel;
            }
        }
    }

    void Awake()
    {
        base.Awake();

        // PrivateVariables
        isOnBattle = false;

        // This animator on the mob's own object is the one that receives the "Start" trigger; the
        // attack and death animations use the MobsController animator instead.
        battleCircleAnimator = this.GetComponent<Animator>();
        cooldownTimeCounter = 0;
        cooldownTime = 0;
    }

    //
    // INTERFACE FUNCTION
    //
    public override void StartBattle()
    {
        base.StartBattle();
        isOnBattle = true;
        GetComponent<MonsterSupplier>().creature = creatureStats.SOCreature;

        if (battlePointerObject)
        {
            battlePointerObject.SetPointerStatus(BattlePointerStatus.BattlePointerStatus_Empty);
        }

        battleCircleAnimator.SetTrigger("Start");
        // The first countdown adds 0 to 2 random seconds so that mobs do not all act together; for
        // example, ActionSpeed 3 plus a roll of 1.4 gives 4.4 seconds. Later cycles use plain
        // ActionSpeed.
        cooldownTimeCounter = cooldownTime = creatureStats.ActionSpeed + Random.Range(0f, 2f);

        // Create HUD
        GameObject newHUD = Instantiate(hudControllerPrefab);
        newHUD.name = "HUDCanvas";
        hudController = newHUD.GetComponent<MobsHUDController>();
        // Passing false keeps the prefab's local position, rotation and scale relative to the mob
        // instead of its world placement.
        hudController.transform.SetParent(transform, false);
        hudController.SetName(creatureStats.SOCreature.GetCreatureName());
        hudController.SetHealthPercentage(creatureStats.GetHPPercentage(), false);
    }

    protected override void UpdateBattleTime()
    {
        // The countdown stops while paused, frozen, dead, or mid-attack, so time spent attacking
        // never counts toward the next turn.
        if (getIsPause() || isFreeze || !isAlive || isAttacking) return;
        
        // Once the counter is clamped to 0 this branch no longer runs, so DoReady fires only once
        // per cycle until DoIsDone or GetStunned sets the counter again.
        if (cooldownTimeCounter > 0 && cooldownTime > 0)
        {
            cooldownTimeCounter -= Time.deltaTime;
            if (cooldownTimeCounter <= 0)
            {
                cooldownTimeCounter = 0;
                DoReady();
            }
        }
    }

    //
    // Battle Actions
    //
    public virtual void DoAttack(GameObject targetAttack)
    {
        GameObject finalTargetAttack = targetAttack;

        // Start
        isAttacking = true;
        GetComponent<MobsController>().animator.SetTrigger("DoAttack");

        // Do a skill instead attack
        isSkillActive = false;
        // A confused mob never uses its skill and starts no effect coroutine here; it only picks a
        // random target.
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
            // The integer Random.Range excludes its upper bound, so every list index can be drawn.
            // With the given target and two other mobs, each of the three has a one-in-three
            // chance.
            finalTargetAttack = targetAttacks[Random.Range(0, targetAttacks.Count)];
        }
        else
        {
            // The tutorial always forces the skill, and a blind mob never rolls for it, so it
            // falls back to the normal attack.
            if (battleManagerDelegate.IsTutorial()) isSkillActive = true;
            else if (!isBlind) isSkillActive = creatureStats.DoSkill();

            if (isSkillActive)
            {
                SOSkill skill = creatureStats.SOCreature.monsterSkill;
                bool toPettticle = skill.skillTargetType == SkillTargetType.PetticlesOne ||
                    skill.skillTargetType == SkillTargetType.PetticlesAll;

                if (skill.skillTargetType == SkillTargetType.Self)
                {
                    StartCoroutine(DoSkillVfx(this.gameObject, skill.skillBattleVfxSet, skill.skillType,
                            afterEffectDuration: skill.skillDuration, toPettticle: toPettticle, hitLookAtSource: false));
                }
                else if (skill.skillTargetType == SkillTargetType.Allies)
                {
                    // The Allies case reads its list from the BattleManager singleton rather than
                    // battleManagerDelegate, and it plays the effect on each object in that list.
                    var battleManager = Alriria.Core.SingletonMonoBehaviour<BattleManager>.shared();
                    var listMob = battleManager.getAllEnemies();
                    foreach (var mob in listMob)
                    {
                        StartCoroutine(DoSkillVfx(mob, skill.skillBattleVfxSet, skill.skillType,
                            afterEffectDuration: skill.skillDuration, toPettticle: toPettticle, hitLookAtSource: false));
                    }
                }
                else
                {
                    StartCoroutine(DoSkillVfx(finalTargetAttack, skill.skillBattleVfxSet, skill.skillType,
                            afterEffectDuration: skill.skillDuration, toPettticle: toPettticle));
                }
                // Only skill uses add an entry to the right-hand skill log; normal attacks add
                // nothing.
                Alriria.Core.SingletonMonoBehaviour<BattleSkillLogManager>.shared().
                    AddLog(creatureStats.SOCreature.creatureSprite, skill.GetSkillName(), BattleSkillLogType.BattleSkillLogType_RIGHT);
            }
            else
            {
                StartCoroutine(DoSkillVfx(finalTargetAttack, creatureStats.SOCreature.normalAttackVfxSet, SkillType.Instant, hitLookAtSource: true));
            }
        }

        // The skill sound needs both a rolled skill and a non-null monsterSkill; otherwise the
        // normal attack sound plays.
        if (isSkillActive && creatureStats.SOCreature.monsterSkill != null)
        {
            PlaySound(creatureStats.SOCreature.monsterSkill.skillSFX);
        }
        else
        {
            PlaySound(creatureStats.SOCreature.audioAttack);
        }

        transform.LookAt(finalTargetAttack.transform);
        // Damage is not dealt here. DoIsDone applies it after the 1-second delay, and isAttacking
        // stays true until then.
        StartCoroutine(DoIsDone(finalTargetAttack, 1f)); ;
    }

    /// <summary>
    /// Plays up to four effect stages in order: cast, projectile, hit, then after-effect. The cast
    /// and projectile stages each wait for their prefab's VfxSkillBase duration, and a missing
    /// prefab means a zero-second wait for that stage.
    /// </summary>
    protected IEnumerator DoSkillVfx(GameObject target, BattleVfxSet battleVfxSet, SkillType skillType,
        float afterEffectDuration = 0, bool toPettticle = false, bool hitLookAtSource = true)
    {
        Transform targetTransform = target.GetComponent<BattleObject>().hitPosition;
        // The hit point is read once at the start, so the hit and after-effect appear where the
        // target was when the coroutine began.
        Vector3 targetPos = targetTransform.position;

        float duration = 0.0f;
        if (battleVfxSet.vfxSkillCast)
        {
            GameObject cast = Instantiate(battleVfxSet.vfxSkillCast);
            if (Alriria.Core.SingletonMonoBehaviour<BattleVfxContainer>.shared()) cast.transform.transform.SetParent(Alriria.Core.SingletonMonoBehaviour<BattleVfxContainer>.shared().transform);
            cast.transform.position = castPosition.transform.position;
            // For LifeDrain the cast appears at this mob's own hitPosition and duration stays 0,
            // so the projectile stage follows without waiting for the cast.
            if (skillType == SkillType.LifeDrain)
            {
                cast.transform.position = hitPosition.transform.position;
            }
            else
            {
                cast.transform.position = castPosition.transform.position;
                duration = cast.GetComponent<VfxSkillBase>().duration;
            }

            // hitLookAtSource is false for Self and Allies skills, so those casts are not turned
            // toward the target.
            if (hitLookAtSource) cast.transform.LookAt(target.transform);
        }

        yield return new WaitForSeconds(duration);

        duration = 0.0f;
        if (battleVfxSet.vfxSkillProjectile)
        {
            GameObject projectile = Instantiate(battleVfxSet.vfxSkillProjectile);
            if (Alriria.Core.SingletonMonoBehaviour<BattleVfxContainer>.shared()) projectile.transform.transform.SetParent(Alriria.Core.SingletonMonoBehaviour<BattleVfxContainer>.shared().transform);
            VfxSkillProjectileController projectileController = projectile.GetComponent<VfxSkillProjectileController>();
            projectileController.start = castPosition;
            // The projectile travels between live transforms, unlike the hit effect, which uses
            // the position stored at the start.
            projectileController.end = targetTransform;
            duration = projectile.GetComponent<VfxSkillBase>().duration;
        }
        yield return new WaitForSeconds(duration);

        if (battleVfxSet.vfxSkillHit)
        {
            GameObject hit = Instantiate(battleVfxSet.vfxSkillHit);
            if (Alriria.Core.SingletonMonoBehaviour<BattleVfxContainer>.shared()) hit.transform.transform.SetParent(Alriria.Core.SingletonMonoBehaviour<BattleVfxContainer>.shared().transform);
            hit.transform.position = targetPos;
            if (hitLookAtSource) hit.transform.LookAt(this.transform);
        }

        // Skills aimed at petticles show no after-effect; for the rest, the after-effect lasts
        // skillDuration, which is 0 for normal attacks.
        if (battleVfxSet.vfxSkillAfterEffect && !toPettticle)
        {
            GameObject hit = Instantiate(battleVfxSet.vfxSkillAfterEffect);
            if (Alriria.Core.SingletonMonoBehaviour<BattleVfxContainer>.shared()) hit.transform.transform.SetParent(Alriria.Core.SingletonMonoBehaviour<BattleVfxContainer>.shared().transform);
            hit.transform.position = targetPos;
            hit.GetComponent<VfxSkillBase>().SetDuration(afterEffectDuration);
        }
    }

    /// <summary>
    /// The delay has to elapse before damage is calculated. The countdown restarts at plain
    /// ActionSpeed, with no random extra, before isDone is reported.
    /// </summary>
    protected virtual IEnumerator DoIsDone(GameObject target, float delay)
    {
        yield return new WaitForSeconds(delay);

        cooldownTimeCounter = cooldownTime = creatureStats.ActionSpeed;
        isAttacking = false;
        Alriria.Core.Singleton<BattleDamageCalculator>.shared().Calculate(this.gameObject, target, isSkillActive ? creatureStats.SOCreature.monsterSkill : null);
        transform.LookAt(battleManagerDelegate.mainCharacter.transform);
        isDone();
    }

    public override bool GetDamage(int damage)
    {
        // Damage taken by a mob is added to the log's playerTotalDamageDealt, and the full damage
        // argument is added whatever the remaining HP.
        bool ret = base.GetDamage(damage);
        if (Alriria.Core.SingletonMonoBehaviour<BattleLog>.shared())
        {
            Alriria.Core.SingletonMonoBehaviour<BattleLog>.shared().playerTotalDamageDealt += damage;
        }
        return ret;
    }

    public override void GetHeal(int value)
    {
        base.GetHeal(value);
        // The true argument asks the HUD for the animated health update, while StartBattle passes
        // false for the first fill.
        hudController.SetHealthPercentage(creatureStats.GetHPPercentage(), true);
    }

    //
    // Animations function - DO NOT MAKE ANY SOUND IN Start(), Animations start before Start() is called
    //
    protected override void DoDamageAnimation()
    {
        hudController.SetHealthPercentage(creatureStats.GetHPPercentage(), true);
    }

    protected override void DoReady()
    {
        // A dead mob queues nothing, even if a countdown finishes on the same frame it dies.
        if (!isAlive) return;
        base.DoReady();
        // Mobs always queue an attack on the main character; the confused-target swap happens
        // later, in DoAttack.
        battleManagerDelegate.addAction(this.gameObject, battleManagerDelegate.mainCharacter, BattleAction.BattleAction_Attack);
    }

    protected override void DoDead()
    {
        base.DoDead();
        // base.DoDead runs on every call, but the code below runs only on the first one because
        // isAlive is cleared right after this check.
        if (!isAlive) return;

        if (battlePointerObject)
        {
            battlePointerObject.SetPointerStatus(BattlePointerStatus.BattlePointerStatus_Empty);
        }

        isAlive = false;
        // Let Battle Manager know, if needed.
        battleManagerDelegate.battleObjectIsDead(this.gameObject);
        // Speed is restored to 1 so that a freeze, which sets the animator speed to 0, cannot halt
        // the death animation.
        GetComponent<MobsController>().animator.speed = 1;
        GetComponent<MobsController>().animator.SetTrigger("DoDead");
        PlaySound(creatureStats.SOCreature.audioDead);

        MonsterSupplier s = GetComponent<MonsterSupplier>();
        if (s != null)
        {
            s.Kill();
        }
    }

    /// <summary>
    /// A stun restarts the full ActionSpeed countdown, which pushes the next turn back. It is
    /// ignored mid-attack so that DoIsDone's own reset is not disturbed.
    /// </summary>
    public void GetStunned()
    {
        if (isAttacking || !isAlive) return;
        cooldownTimeCounter = cooldownTime = creatureStats.ActionSpeed;
    }

    //
    // BattleSkill_StatisticChangeGUIDelegate
    //
    public override void BattleSkill_OnSkillStatisticChange(BattleSkill_StatisticChange controller, SOSkill soSkill, bool status)
    {
        base.BattleSkill_OnSkillStatisticChange(controller, soSkill, status);
        if(!isAlive) return;

        // An icon is added only when the controller has none yet, so repeated true calls do not
        // stack icons; false removes it and clears the reference.
        if (status && controller.skillEffectIcon == null)
        {
            controller.skillEffectIcon = hudController.AddStatusEffect(soSkill.skillSpriteIcon);
            controller.skillEffectIcon.name = soSkill.objectID;
        }
        else if (!status)
        {
            hudController.RemoveStatusEffect(controller.skillEffectIcon);
            controller.skillEffectIcon = null;
        }
    }

    //
    // BattleSkill_StatusChangeGUIDelegate
    //
    public override void BattleSkill_OnStatusChange(
        BattleSkill_StatusChange controller, SOSkill soSkill, bool status)
    {
        base.BattleSkill_OnStatusChange(controller, soSkill, status);
        if (!isAlive) return;

        // Only freeze changes affect the animator, which is paused while isFreeze holds after the
        // base call.
        if (soSkill.skillModifier == AttributeType.StatusFreeze)
        {
            GetComponent<MobsController>().animator.speed = isFreeze ? 0.0f : 1.0f;
        }

        if (status && controller.skillEffectIcon == null)
        {
            controller.skillEffectIcon = hudController.AddStatusEffect(soSkill.skillSpriteIcon);
            controller.skillEffectIcon.name = soSkill.objectID;
        }
        else if (!status)
        {
            hudController.RemoveStatusEffect(controller.skillEffectIcon);
            controller.skillEffectIcon = null;
        }
    }

    public void SetIsHighlighted(bool val)
    {
    }

    public float GetCooldownPercentage()
    {
        if (cooldownTime <= 0) return 0;
        // Returns the fraction of the countdown that has elapsed; with cooldownTime 4 and 1 second
        // left, that is 1 − 0.25 = 0.75. A cooldownTime of 0 or less returns 0 instead of
        // dividing.
        return (1 - (cooldownTimeCounter / cooldownTime));
    }
}
