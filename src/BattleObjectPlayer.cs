/*
 * Drives the player character in battle: stat setup, HUD updates, healing and damage logging,
 * potions, petticles, and death. StartBattle applies a passive modifier, spawns the support
 * petticle, subscribes to potion events and fills the HUD, and EndBattle undoes the subscription
 * and the spawn. The player never queues its own turns through DoReady. Its skill-status callbacks
 * add and remove HUD icons.
 */
using Alriria.Core;
using System.Collections.Generic;
using UnityEngine;

public class BattleObjectPlayer : BattleObject
{
    public PlayerHUDController      hudController;
    public BattleCircleController   battleCircleController;
    /// <summary>
    /// Holds the support petticle spawned in StartBattle; EndBattle destroys it and resets the
    /// field to null.
    /// </summary>
    public GameObject               passivePetticle;

    public PlayerCreatureModel creatureStats
    {
        get
        {
            return creatureModel as PlayerCreatureModel;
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
        passivePetticle = null;
    }

    void Start()
    {
        // The battle circle is hidden at start and is only null-checked here.
        if (battleCircleController != null)
        {
            battleCircleController.gameObject.SetActive(false);
        }
    }

    //
    // INTERFACE FUNCTION
    //
    public override void StartBattle()
    {
        base.StartBattle();

        // Reads the equipped-petticle entry at index 6, and applies its passive skill only when
        // that slot holds an item.
        PetticleItem passivePetticleItem = Singleton<PetticleManager>.shared().GetEquippedPetticles2()[6];
        if (passivePetticleItem != null)
        {
            creatureStats.CalculateModifier(passivePetticleItem.SOPetticleRif.passiveSkill);
        }
        
        SpawnPassivePetticle();

        // Each StartBattle adds one more handler, so it has to be paired with EndBattle, or a
        // later battle would show each potion popup twice.
        creatureStats.OnPotionConsumed += HandleOnPotionConsumed;

        hudController.SetName(creatureStats.SOCreature.GetCreatureName());
        hudController.SetLevel(creatureStats.Level);
        hudController.SetHealthPercentage(creatureStats.GetHPPercentage(), false);
    }

    void HandleOnPotionConsumed(BaseCreatureModel sender, float value)
    {
        // The popup shows the consumed value truncated to an integer, in green.
        CreatePopupText(""+(int)value, Color.green, true, 0f);
        hudController.SetHealthPercentage(creatureStats.GetHPPercentage(), true);
    }

    public override void GetHeal(int value)
    {
        // Missing HP is taken before healing so that the logged amount can be capped at it. With
        // MaxHp 100, Hp 80 and a heal of 30, the log gains 20, not 30.
        int maxHPDif = creatureStats.MaxHp - creatureStats.Hp;
        base.GetHeal(value);

        if (Alriria.Core.SingletonMonoBehaviour<BattleLog>.shared())
        {
            if (value > maxHPDif)
            {
                Alriria.Core.SingletonMonoBehaviour<BattleLog>.shared().playerTotalHpHealed += maxHPDif;
            }
            else
            {
                Alriria.Core.SingletonMonoBehaviour<BattleLog>.shared().playerTotalHpHealed += value;
            }
        }

        hudController.SetHealthPercentage(creatureStats.GetHPPercentage(), true);
    }

    public override bool GetDamage(int damage)
    {
        bool isDead = base.GetDamage(damage);
        if (Alriria.Core.SingletonMonoBehaviour<BattleLog>.shared())
        {
            // Records the full damage argument as damage the player received, whatever
            // base.GetDamage did with it.
            Alriria.Core.SingletonMonoBehaviour<BattleLog>.shared().playerTotalDamageReceived += damage;
        }
        return isDead;
    }

    //
    // Animations function
    //
    protected override void DoDamageAnimation()
    {
        hudController.SetHealthPercentage(creatureStats.GetHPPercentage(), true);
    }

    protected override void DoRecievedDamageAnimation()
    {
        GetComponent<MoonBeingController>().animator.SetTrigger("DoRecievedDamage");
        GetComponent<MoonBeingController>().moonAnimator.SetTrigger("DoRecievedDamage");
    }

    public void DoDeadAnimation()
    {
        GetComponent<MoonBeingController>().animator.SetTrigger("DoDead");
        GetComponent<MoonBeingController>().moonAnimator.SetTrigger("DoDead");
    }

    /// <summary>
    /// The empty override replaces the base DoReady, so the player starts no attack through the
    /// ready path.
    /// </summary>
    protected override void DoReady()
    {
    }

    protected override void DoDead()
    {
        base.DoDead();
        // The rest runs only once, because isAlive is cleared right after this check.
        if (!isAlive) return;

        isAlive = false;
        DoDeadAnimation();
        battleManagerDelegate.RoubIsDead();
    }

    //
    // Inventory
    //
    public void ConsumePotion(PotionItem item)
    {
        // Consumes the potion first, clears effects if it has an AllCure modifier, then calls
        // RefillPotions.
        creatureStats.Consume(item);

        // Stop all buffs on life heal
        AttributeModifier aM = item.GetAttributeModifier(AttributeType.AllCure);
        if (aM != null)
        {
            // StopSkill is called on every BaseBattleSkill component on the player, except those
            // whose SOSkill is of type Blessing.
            BaseBattleSkill[] list = GetComponents<BaseBattleSkill>();
            foreach (var skill in list)
            {
                // Blessing kiss should not get remove
                if (skill.GetSkill() != null && (skill.GetSkill() as SOSkill).skillType == SkillType.Blessing) continue;

                skill.StopSkill();
            }
        }

        creatureStats.RefillPotions();
    }

    //
    // Petticles
    //
    /// <summary>
    /// Returns list of the active petticles
    /// </summary>
    public List<GameObject> GetAllActivePetticle()
    {
        // Only entries that carry a PetticleController with isActive set are returned; entries
        // without a controller are skipped.
        List<GameObject> SummonedPetticles = new List<GameObject>();

        // Summoned Active Petticles
        foreach (var petticle in battleManagerDelegate.petticleItems)
        {
            PetticleController controller  = petticle.GetComponent<PetticleController>();
            if (controller != null && controller.isActive)
            {
                SummonedPetticles.Add(petticle);
            }
        }
        return SummonedPetticles;
    }

    public void SpawnPassivePetticle()
    {
        BattleManager battleManager = Alriria.Core.SingletonMonoBehaviour<BattleManager>.shared();

        // With no support petticle item, nothing is spawned and passivePetticle stays null.
        PetticleItem supportPetticle = battleManager.GetSupportPetticleItem();
        if (supportPetticle != null)
        {
            // Supporting Petticle
            passivePetticle = Instantiate(supportPetticle.SOPetticleRif.objectModel, Vector3.zero, Quaternion.identity)
                as GameObject;
            Transform passivePetticleTransform = passivePetticle.GetComponent<Transform>();
            passivePetticleTransform.SetParent(gameObject.transform, false);
            // Placed at a fixed local offset of (0.7, 0, -0.7) beside the player and shrunk to 70
            // percent scale.
            passivePetticleTransform.localPosition = new Vector3(0.7f, 0, -0.7f);
            passivePetticleTransform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }
    }

    public void EndBattle()
    {
        creatureStats.OnPotionConsumed -= HandleOnPotionConsumed;

        Destroy(passivePetticle);
        passivePetticle = null;
    }

    //
    // BattleSkill_StatisticChangeGUIDelegate
    //
    public override void BattleSkill_OnSkillStatisticChange(BattleSkill_StatisticChange controller, SOSkill soSkill, bool status)
    {
        base.BattleSkill_OnSkillStatisticChange(controller, soSkill, status);
        if (!isAlive) return;

        // Unlike the mob version, a true status always adds a new icon, even when the controller
        // already holds one.
        if (status)
        {
            controller.skillEffectIcon = hudController.AddStatusEffect(soSkill.skillSpriteIcon);
            controller.skillEffectIcon.name = soSkill.objectID;
        }
        else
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

        if (status)
        {
            controller.skillEffectIcon = hudController.AddStatusEffect(soSkill.skillSpriteIcon);
            controller.skillEffectIcon.name = soSkill.objectID;
        }
        else
        {
            hudController.RemoveStatusEffect(controller.skillEffectIcon);
            controller.skillEffectIcon = null;
        }
    }
}
