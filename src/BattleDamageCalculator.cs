/*
 * Resolves one attack from a source to a target in battle. Calculate first computes base damage
 * with GetNormalDamage, then lets CalculateSkill apply any skill effect, and unless the skill
 * negates the normal attack, rolls critical or dodge in CalculateCritDodge and deals damage
 * through DoCriticalDamage, DoNormalDamage or a dodge call. Petticle sources (objects tagged
 * "Petticle") have no stats of their own: they borrow the player object's creatureStats, scale
 * them by their own damage multiplier, and effects they cause are credited to the player object.
 * Status, curse and blessing effects are attached by AddSkill as components on the receiving
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleDamageCalculator : Alriria.Core.Singleton<BattleDamageCalculator>
{
    /// <summary>
    /// Outcome of the crit/dodge roll; decides which damage path Calculate takes.
    /// </summary>
    private enum CritDodgeResult
    {
        NormalAttack,
        CriticalAttack,
        DodgeAttack
    };

    CritDodgeResult critDodgeResult;

    /// <summary>
    /// Looked up from SceneController on every access, so it follows whichever player object the
    /// scene currently holds; petticles take their stats from it.
    /// </summary>
    private GameObject playerGameObject
    {
        get
        {
            return Alriria.Core.SingletonMonoBehaviour<SceneController>.shared().RoubPlayerObject;
        }
    }

    /// <summary>
    /// Both objects must carry a BattleObject; a null source or target, or a target that is no
    /// longer alive, ends the call with no skill and no damage.
    /// </summary>
    public void Calculate(GameObject source, GameObject target, SOSkill skillData)
    {
        //Check if target or source are not null
        if (source == null || target == null)
            return;

        if (target.GetComponent<BattleObject>().isAlive == false)
            return;

        bool isCriticalAttack = false;

        //Calculate Normal Damage
        float normalDamage = GetNormalDamage(source, target);

        //First Skill Calculation
        //If the Skill Data is filled
        if (skillData != null)
        {
            //Do the Skill
            CalculateSkill(source, target, skillData, normalDamage);
            // A CriticalAttack skill forces the critical path below and supplies its skillValue as
            // the critical multiplier.
            isCriticalAttack = skillData.skillType == SkillType.CriticalAttack;
            // When set, only the skill effect lands; no crit, dodge or normal damage follows.
            if (skillData.negateNormalAttack == true)
                return;
        }


        //Second Normal Damage Calculation
        CritDodgeResult critDodgeResult;
        // Tutorial battles and CriticalAttack skills skip the random roll and always crit.
        if(Alriria.Core.SingletonMonoBehaviour<BattleManager>.shared().IsTutorial() || isCriticalAttack)
            critDodgeResult = CritDodgeResult.CriticalAttack;
        else
            critDodgeResult = CalculateCritDodge(source, target);

        // Critical damage comes from the CriticalAttack stat rather than normalDamage, so target
        // Defense and AmpMod do not reduce it.
        if (critDodgeResult == CritDodgeResult.CriticalAttack)
        {
            critDodgeResult = CritDodgeResult.CriticalAttack;
            if (skillData != null && isCriticalAttack)
                DoCriticalDamage(source, target, skillData.skillValue);
            else
                DoCriticalDamage(source, target);
        }
        else if (critDodgeResult == CritDodgeResult.NormalAttack)
        {
            critDodgeResult = CritDodgeResult.NormalAttack;
            DoNormalDamage(source, target, normalDamage);
        }
        else
        {
            critDodgeResult = CritDodgeResult.DodgeAttack;
            // A dodge still reaches the target through GetDamage, with -1 in place of a computed
            // amount.
            target.GetComponent<BattleObject>().GetDamage((int)(-1));
        }
    }

    /// <summary>
    /// Applies the skill's own effect; normalDamage is only the base for values of PercentageValue
    /// type, via GetSkillvalueWithType. Petticle sources and other sources follow separate rule
    /// sets.
    /// </summary>
    void CalculateSkill(GameObject source, GameObject target, SOSkill skillData, float normalDamage)
    {
        if (skillData == null)
            return;

        //If from petticle
        if (IsPetticle(source))
        {
            // For a petticle the player object stands in as the source: it owns overtime effects,
            // receives Self-targeted effects, the life-drain heal and the double-edge recoil.
            switch (skillData.skillType)
			{
				case SkillType.Overtime:
					{
						BattleSkill_DamageOverTime battleSkillOvertime = target.AddComponent<BattleSkill_DamageOverTime>();;
						battleSkillOvertime.targetDamage = (int)GetSkillvalueWithType(skillData.skillValueType, skillData.skillValue, normalDamage);
						battleSkillOvertime.ExecuteSkill(skillData, playerGameObject);
					}
				break;
				case SkillType.Blessing:
				case SkillType.Curse:
				case SkillType.StatusChange:
				{
					// Only One and Self target types apply here; any other target type does
					// nothing for a petticle.
					if (skillData.skillTargetType == SkillTargetType.One)
						AddSkill(playerGameObject, target, skillData);
                    else if (skillData.skillTargetType == SkillTargetType.Self)
						AddSkill(playerGameObject, playerGameObject, skillData);
				}
				break;
				// A petticle's life drain heals the player by the skill value but deals no damage
				// to the target here.
				case SkillType.LifeDrain:
					{
						float value = GetSkillvalueWithType(skillData.skillValueType, skillData.skillValue, normalDamage);
						playerGameObject.GetComponent<BattleObject>().GetHeal((int)value);
					}
				break;
				case SkillType.DoubleEgde:
					{
						float value1 = GetSkillvalueWithType(skillData.skillValueType, skillData.skillValue, normalDamage);
						target.GetComponent<BattleObject>().GetDamage((int)value1);
						
						float value2 = GetSkillvalueWithType(skillData.skillValueType2, skillData.skillValue2, normalDamage);
						playerGameObject.GetComponent<BattleObject>().GetDamage((int)value2);
					}
				break;
                case SkillType.Stun:
                    {
                        // The target must carry a BattleObjectMobs component.
                        target.GetComponent<BattleObjectMobs>().GetStunned();
                    }
                    break;
                default:
                    break;
            }
        } else
        {
            switch (skillData.skillType)
            {
                case SkillType.Instant:
                {
                    float value = GetSkillvalueWithType(skillData.skillValueType, skillData.skillValue, normalDamage);
                    // Only the Hp modifier has an effect: One damages the target, Self heals the
                    // source by the same value.
                    switch (skillData.skillModifier)
                    {
                        case AttributeType.Hp:
                            {
                                if (skillData.skillTargetType == SkillTargetType.One)
                                    target.GetComponent<BattleObject>().GetDamage((int)value);
                                else if (skillData.skillTargetType == SkillTargetType.Self)
                                    source.GetComponent<BattleObject>().GetHeal((int)value);
                            }
                            break;
                    }
                }
                break;
                case SkillType.Overtime:
                    {
                        BattleSkill_DamageOverTime battleSkillOvertime = target.AddComponent<BattleSkill_DamageOverTime>();
                        battleSkillOvertime.targetDamage = (int)GetSkillvalueWithType(skillData.skillValueType, skillData.skillValue, normalDamage);
                        battleSkillOvertime.ExecuteSkill(skillData, source);
                    }
                    break;
                case SkillType.StatusChange:
                    {
                        // Petticle target types ignore the given target and choose among the
                        // player's petticles that are not busy; with none available the skill does
                        // nothing.
                        if (skillData.skillTargetType == SkillTargetType.PetticlesOne || skillData.skillTargetType == SkillTargetType.PetticlesAll)
                        {
                            List<GameObject> availablePetticles = GetAvailablePetticle();
                            if (availablePetticles.Count <= 0)
                                break;

                            if (skillData.skillTargetType == SkillTargetType.PetticlesOne)
                            {
                                GameObject petticle = availablePetticles[UnityEngine.Random.Range(0, availablePetticles.Count)];
                                AddSkill(source, petticle, skillData);
                            } else
                            {
                                foreach (GameObject petticle in availablePetticles)
                                {
                                    AddSkill(source, petticle, skillData);
                                }
                            }
                        } else
                        {
                            // The first status change on a target is attached directly and wired
                            // to its BattleObject handler; later ones go through AddSkill, which
                            // refreshes a matching modifier instead of stacking.
                            BattleSkill_StatusChange battleSkillStatusChange = target.GetComponent<BattleSkill_StatusChange>();

                            if (battleSkillStatusChange == null)
                            {
                                battleSkillStatusChange = target.AddComponent<BattleSkill_StatusChange>();
                                battleSkillStatusChange.BattleSkill_OnStatusChange += target.GetComponent<BattleObject>().BattleSkill_OnStatusChange;
                                battleSkillStatusChange.ExecuteSkill(skillData, source);
                            }
                            else
                            {
                                AddSkill(source, target, skillData);
                            }
                        }
                    }
                    break;
                case SkillType.LifeDrain:
                    {
                        // Two independent values: the target loses the first, the source gains the
                        // second, each either flat or a fraction of normalDamage.
                        float value1 = GetSkillvalueWithType(skillData.skillValueType, skillData.skillValue, normalDamage);
                        target.GetComponent<BattleObject>().GetDamage((int)value1);

                        float value2 = GetSkillvalueWithType(skillData.skillValueType2, skillData.skillValue2, normalDamage);
                        source.GetComponent<BattleObject>().GetHeal((int)value2);
                    }
                    break;
                case SkillType.Stun:
                    {
                        // Stun ignores the given target and hits the player's idle petticles: one
                        // random one for PetticlesOne, every available one for any other target
                        // type.
                        List<GameObject> availablePetticles = GetAvailablePetticle();
                        if (availablePetticles.Count <= 0)
                            break;

                        if (skillData.skillTargetType == SkillTargetType.PetticlesOne)
                        {
                            GameObject petticle = availablePetticles[UnityEngine.Random.Range(0, availablePetticles.Count)];
                            petticle.GetComponent<PetticleController>().GetStunned();
                        } else
                        {
                            foreach(GameObject p in availablePetticles)
                            {
                                p.GetComponent<PetticleController>().GetStunned();
                            }
                        }
                    }
                    break;
                case SkillType.UnSummon:
                    {
                        // Same selection as Stun, but the chosen petticles are unsummoned.
                        List<GameObject> availablePetticles = GetAvailablePetticle();
                        if (availablePetticles.Count <= 0)
                            break;

                        if (skillData.skillTargetType == SkillTargetType.PetticlesOne)
                        {
                            GameObject petticle = availablePetticles[UnityEngine.Random.Range(0, availablePetticles.Count)];
                            petticle.GetComponent<PetticleController>().GetUnsummon();
                        }
                        else
                        {
                            foreach (GameObject p in availablePetticles)
                            {
                                p.GetComponent<PetticleController>().GetUnsummon();
                            }
                        }
                    }
                    break;
                case SkillType.DoubleEgde:
                    {
                        // The target takes the first value and the source takes the second as
                        // damage.
                        float value1 = GetSkillvalueWithType(skillData.skillValueType, skillData.skillValue, normalDamage);
                        target.GetComponent<BattleObject>().GetDamage((int)value1);

                        float value2 = GetSkillvalueWithType(skillData.skillValueType2, skillData.skillValue2, normalDamage);
                        source.GetComponent<BattleObject>().GetDamage((int)value2);
                    }
                    break;
                case SkillType.Blessing:
                case SkillType.Curse:
                {
                    if (skillData.skillTargetType == SkillTargetType.One)
                        AddSkill(source, target, skillData);
                    else if (skillData.skillTargetType == SkillTargetType.Self)
                        AddSkill(source, source, skillData);
                    else if (skillData.skillTargetType == SkillTargetType.Allies)
                    {
                        // Allies targeting applies the skill to every object returned by
                        // getAllEnemies, each getting its own component.
                        List<GameObject> enemies = Alriria.Core.SingletonMonoBehaviour<BattleManager>.shared().getAllEnemies();
                        foreach (GameObject go in enemies)
                        {
                            AddSkill(source, go, skillData);
                        }
                    }
                }
                break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Blindness on the attacker, petticle or BattleObject, forces a dodge before any roll;
    /// otherwise the attacker's crit chance and the target's dodge chance are rolled independently.
    /// </summary>
    CritDodgeResult CalculateCritDodge(GameObject source, GameObject target)
    {
        if (source == null || target == null)
            return CritDodgeResult.NormalAttack;

        BaseCreatureModel sourceBase;
        if (IsPetticle(source))
        {
            if (source.GetComponent<PetticleController>().isBlind)
                return CritDodgeResult.DodgeAttack;

            sourceBase = playerGameObject.GetComponent<BattleObject>().creatureStats;
        }
        else
        {
            if (source.GetComponent<BattleObject>().isBlind)
                return CritDodgeResult.DodgeAttack;

            sourceBase = source.GetComponent<BattleObject>().creatureStats;
        }

        BaseCreatureModel targetBase = target.GetComponent<BattleObject>().creatureStats;

        bool isRoubCrit = RandomPercentageChances(sourceBase.CriticalChances);
        bool isEnemiesDodge = RandomPercentageChances(targetBase.DodgeChances);
        
        // Only a crit without a dodge becomes critical and only a dodge without a crit becomes a
        // dodge; both or neither give a normal hit. Example: 0.3 crit and 0.2 dodge give 0.3×0.8 =
        // 24% critical, 0.7×0.2 = 14% dodge and 62% normal.
        if (isRoubCrit == isEnemiesDodge)
            return CritDodgeResult.NormalAttack;
        else if (isRoubCrit && !isEnemiesDodge)
            return CritDodgeResult.CriticalAttack;
        else
            return CritDodgeResult.DodgeAttack;
    }

    /// <summary>
    /// Example: player CriticalAttack 30 with a petticle multiplier of 1.5 gives 45, and a
    /// CriticalAttack skill with skillValue 2 doubles that to 90; the float is truncated to int on
    /// the way to GetDamage.
    /// </summary>
    void DoCriticalDamage(GameObject source, GameObject target, float multiplier = 1f)
    {
        float sourceCriticalAttack;

        if (IsPetticle(source))
        {
            BaseCreatureModel sourceBase = playerGameObject.GetComponent<BattleObject>().creatureStats;
            float sourceMultiplier = source.GetComponent<PetticleController>().petticleData.GetDamageMultiplier();
            sourceCriticalAttack = sourceBase.CriticalAttack * sourceMultiplier;
        }
        else
        {
            BaseCreatureModel sourceBase = source.GetComponent<BattleObject>().creatureStats;
            sourceCriticalAttack = sourceBase.CriticalAttack;
        }

        sourceCriticalAttack *= multiplier;

        target.GetComponent<BattleObject>().GetDamage((int)sourceCriticalAttack);
    }

    /// <summary>
    /// Rolls between the source's Attack and a bound scaled by the accuracy difference, multiplies
    /// by the petticle multiplier (1 for other sources), subtracts target Defense, scales by the
    /// target's AmpMod and clamps at zero. Example: roll 50 with multiplier 1.2 gives 60, Defense
    /// 20 leaves 40, AmpMod 1.5 gives 60.
    /// </summary>
    public int GetNormalDamage(GameObject source, GameObject target)
    {
        BaseCreatureModel sourceBase;
        BaseCreatureModel targetBase = target.GetComponent<BattleObject>().creatureStats;
        float sourceMultiplier = 1f;
        if (IsPetticle(source))
        {
            sourceBase = playerGameObject.GetComponent<BattleObject>().creatureStats;
            sourceMultiplier = source.GetComponent<PetticleController>().petticleData.GetDamageMultiplier();
        }
        else
        {
            sourceBase = source.GetComponent<BattleObject>().creatureStats;
        }

        //Damage
        float attackLimitFormula = ((80 + sourceBase.Accuracy - targetBase.Accuracy) / 100) * sourceBase.Attack;
        float damageFormula = UnityEngine.Random.Range(sourceBase.Attack, attackLimitFormula);

        //Final Formula: 
        //((Damage x multiplier)) - target Defense
        float finalDamage = (damageFormula) * sourceMultiplier;
        finalDamage -= targetBase.Defense;

        //Amplification
        finalDamage *= targetBase.AmpMod;

        // Keeps the result non-negative; the int cast then truncates toward zero, so 59.9 becomes
        // 59.
        if (finalDamage < 0)
            finalDamage = 0;

        return (int)finalDamage;
    }

    void DoNormalDamage(GameObject source, GameObject target, float normalDamage)
    {
        target.GetComponent<BattleObject>().GetDamage((int)normalDamage);
    }

    /// <summary>
    /// percentage is a fraction: 0.25 becomes 25, and Random.Range(0, 100) with int arguments
    /// yields 0 to 99, so 25 of 100 outcomes succeed. Values of 1 or more always succeed, 0 or less
    /// never do.
    /// </summary>
    bool RandomPercentageChances(float percentage)
    {
        float calculatedPercentage =  percentage * 100f;
        if (UnityEngine.Random.Range(0, 100) < calculatedPercentage)
            return true;

        return false;
    }

    /// <summary>
    /// A StatusChange whose modifier already exists on the target only has its duration reset;
    /// otherwise a new component is added, wired to the target's PetticleController or BattleObject
    /// handler, and executed. Curse and Blessing always add a fresh BattleSkill_StatisticChange;
    /// other skill types do nothing.
    /// </summary>
    void AddSkill(GameObject source, GameObject target, SOSkill skillData)
    {
        bool shouldAdd = true;
        //First check if exist
        if (skillData.skillType == SkillType.StatusChange)
        {
            BattleSkill_StatusChange[] statusSkillList = target.GetComponents<BattleSkill_StatusChange>();
            foreach (BattleSkill_StatusChange statusSkill in statusSkillList)
            {
                if (statusSkill.GetSkillModifier() == skillData.skillModifier)
                {
                    statusSkill.ResetDuration(skillData.skillDuration);
                    shouldAdd = false;
                    break;
                }
            }
        }

        if (shouldAdd)
        {
            if (skillData.skillType == SkillType.StatusChange)
            {
                BattleSkill_StatusChange statusSkill = target.AddComponent<BattleSkill_StatusChange>();
                if(IsPetticle(target))
                    statusSkill.BattleSkill_OnStatusChange += target.GetComponent<PetticleController>().BattleSkill_OnStatusChange;     
                else
                    statusSkill.BattleSkill_OnStatusChange += target.GetComponent<BattleObject>().BattleSkill_OnStatusChange;     
                statusSkill.ExecuteSkill(skillData, source);
            }
            else if (skillData.skillType == SkillType.Curse || skillData.skillType == SkillType.Blessing)
            {
                BattleSkill_StatisticChange statisticSkill = target.AddComponent<BattleSkill_StatisticChange>();
                statisticSkill.BattleSkill_OnSkillStatisticChange += target.GetComponent<BattleObject>().BattleSkill_OnSkillStatisticChange;
                statisticSkill.ExecuteSkill(skillData, source);
            }
        }
    }

    /// <summary>
    /// Decided by the GameObject tag alone.
    /// </summary>
    public bool IsPetticle(GameObject source)
    {
        return source.tag == "Petticle";
    }

    /// <summary>
    /// Builds a new list on each call from the player's active petticles, keeping those not busy;
    /// the result may be empty.
    /// </summary>
    public List<GameObject> GetAvailablePetticle()
    {
        List<GameObject> availableList = new List<GameObject>();
        List<GameObject> all = playerGameObject.GetComponent<BattleObjectPlayer>().GetAllActivePetticle();
        foreach (GameObject petticle in all)
        {
            if (!petticle.GetComponent<PetticleController>().IsBusy())
                availableList.Add(petticle);
        }

        return availableList;
    }

    /// <summary>
    /// Example: PercentageValue with skillValue 0.5 and baseValue 40 gives 20; any other value type
    /// returns skillValue unchanged, e.g. 15.
    /// </summary>
    private float GetSkillvalueWithType(AttributeValueType skillValueType, float skillValue, float baseValue = 1f)
    {
        if (skillValueType == AttributeValueType.PercentageValue)
            return baseValue * skillValue;

        return skillValue;
    }
}
