/*
 * Models a creature's battle stats as base values from its SOCreature asset plus additive
 * modifiers. Only currentHp and objectID are serialized fields; the asset is reloaded lazily from
 * Resources by objectID. Skills and potions change the modifiers, and calling again with reverse
 * set subtracts the same amount. Potions heal HP, feed the battle log and raise OnPotionConsumed.
 * MobsCreatureModel reads the asset as a MonsterCreature and adds a skill roll and an action-speed
 * value.
 */
using UnityEngine;
using System;


using Alriria.Core;

[System.Serializable]
public class BaseCreatureModel
{
    #region Delegate

    public delegate void AttributeModifiedDelegate(BaseCreatureModel sender, float addedValue);
    /// <summary>
    /// Raised after a potion heals, with the unrounded amount the potion computed.
    /// </summary>
    public event AttributeModifiedDelegate OnPotionConsumed;

    #endregion Delegate

    #region Serialize field

    public int currentHp;
    public string objectID;

    #endregion Serialize field

    #region Private Variable

    /// <summary>
    /// Excluded from serialization; the SOCreature property reloads it from objectID on first
    /// access.
    /// </summary>
    [NonSerialized]
    protected SOCreature soCreature;

    /// <summary>
    /// Modifiers add onto base stats; ResetModifier sets damageRecievedModifier to 1, not 0.
    /// </summary>
    protected int maxHpModifier;
	protected float attackModifier;
	protected float defenseModifier;
	protected float speedModifier;
	protected float accuracyModifier;
	protected float critChancesModifier;
	protected float dodgeChancesModifier;
	protected float damageRecievedModifier;
	protected bool immuneFreeze;
	protected bool immuneConfuse;
	protected bool immuneBlind;

    #endregion Private Variable

    #region Public Variable & Property

    public int Hp
    {
        get { return currentHp; }
		// The setter clamps to 0..MaxHp; with MaxHp 50, setting 70 stores 50 and setting -5 stores
		// 0.
		set {
			currentHp = value;
			currentHp = Mathf.Clamp(currentHp, 0, MaxHp);
		}
    }
    public int MaxHp { get 
	{
		// Floored at 1, which also keeps the HP divisions in GetHPPercentage and the MaxHp
		// modifier branch from dividing by zero; base 10 with modifier -15 yields 1.
		int hp =  (int)GetBaseStatByAttribute(AttributeType.MaxHp) + maxHpModifier;
		if (hp < 1) hp = 1; return hp;
	} }
    public float Attack { get { return  GetBaseStatByAttribute(AttributeType.Attack) + attackModifier; } }
    public float Defense { get { return  GetBaseStatByAttribute(AttributeType.Defense) + defenseModifier; } }
	public float Speed { get { return  GetBaseStatByAttribute(AttributeType.Speed) + speedModifier; } }
	public float Accuracy { get { return  GetBaseStatByAttribute(AttributeType.Accuracy) + accuracyModifier; } }
	public float CriticalAttack { get { return Attack + Accuracy; } }
	public float CriticalChances { get { return  GetBaseStatByAttribute(AttributeType.CritChances) + critChancesModifier; } }
	public float DodgeChances { get { return  GetBaseStatByAttribute(AttributeType.DodgeChances) + dodgeChancesModifier; } }

    public int MaxHpMod { get { return  maxHpModifier; } }
    public float AtkMod { get { return attackModifier; } }
    public float DefMod { get { return defenseModifier; } }
	public float SpeedMod { get { return speedModifier; } }
	public float AccMod { get { return accuracyModifier; } }
	public float CritMod { get { return critChancesModifier; } }
	public float dogdeMod { get { return dodgeChancesModifier; } }
	public float AmpMod { get { return damageRecievedModifier; } }
	public bool ImmuneFreeze { get { return immuneFreeze; } }
	public bool ImmuneConfuse { get { return immuneConfuse; } }
	public bool ImmuneBlind { get { return immuneBlind; } }

    public SOCreature SOCreature
    {
        get
        {
            // If no asset exists at that path, Resources.Load returns null, and the load is
            // retried on the next access.
            if (soCreature == null)
				soCreature = Resources.Load<SOCreature>("GameAsset/CreatureList/" + objectID);

            return soCreature;
        } 
    }
	#endregion Public Variable & Property

	#region Init

	/// <summary>
	/// Leaves every modifier at its field default of 0 or false, without calling ResetModifier.
	/// </summary>
	public BaseCreatureModel() {
	}

	public BaseCreatureModel(SOCreature pSoCreature) {
		// Modifiers are reset before MaxHp is read, so a new creature starts at full base HP.
		ResetModifier();

		soCreature = pSoCreature;
		this.objectID = pSoCreature.objectID;
		currentHp =  this.MaxHp;
	}

	/// <summary>
	/// Builds a fresh model from the asset, so current HP and modifiers are not copied: the clone
	/// starts at full HP with reset modifiers.
	/// </summary>
	public BaseCreatureModel Clone()
	{
		BaseCreatureModel newModel = new BaseCreatureModel(this.SOCreature);
		return newModel;
	}

	public override string ToString()
	{
		string str = string.Empty;
		str += "Name  : " + SOCreature.GetCreatureName() + "\n";

		str += "ATK : " + Attack + "(" + attackModifier + ")\n";
		str += "DEF : " + Defense + "(" + defenseModifier + ")\n";
		str += "SPD : " + Speed + "(" + speedModifier + ")\n";
		str += "ACC : " + Accuracy + "(" + accuracyModifier + ")\n";
		str += "CRT : " + CriticalChances + "(" + critChancesModifier + ")\n";
		str += "EVD : " + DodgeChances + "(" + dodgeChancesModifier + ")\n";

		return str;
	}

	public void ResetModifier()
	{
        maxHpModifier = 0;
		attackModifier = 0f;
		defenseModifier = 0f;
		speedModifier = 0f;
		accuracyModifier = 0f;
		critChancesModifier = 0f;
		dodgeChancesModifier = 0f;
		damageRecievedModifier = 1f;
		immuneFreeze = false;
		immuneConfuse = false;
		immuneBlind = false;
	}

    #endregion Init

    #region Battle Action

    public void TookDamage(int damage)
	{
        // The Hp setter clamps the result, so damage beyond the remaining HP leaves 0.
        this.Hp -= damage;
	}

    public virtual void Consume(PotionItem item)
    {
        AttributeModifier hpModifier;
        float addedValue =  0;
        
        // Only the Hp attribute of the potion is applied here; other attributes go through
        // SkillModifier.
        if ((hpModifier = item.GetAttributeModifier(AttributeType.Hp)) != null)
        {
            addedValue = hpModifier.CalculateValue(this.MaxHp);

            if (SingletonMonoBehaviour<BattleLog>.shared() != null)
            {
                // Logs only what is actually restored: with MaxHp 100, Hp 90 and a 25-point
                // potion, it logs 10 while Hp clamps to 100; with room to spare, 4.2 logs 5,
                // matching the rounded-up heal.
                if (addedValue > this.MaxHp - Hp)
                {
                    SingletonMonoBehaviour<BattleLog>.shared().playerTotalHpHealed += (this.MaxHp - Hp);
                }
                else
                {
                    SingletonMonoBehaviour<BattleLog>.shared().playerTotalHpHealed += Mathf.CeilToInt(addedValue);
                }

            }
            
            this.Hp += Mathf.CeilToInt(addedValue);

            if (OnPotionConsumed != null)
                OnPotionConsumed(this, addedValue);
        }
    }
	
	public virtual void SkillModifier(PotionItem item, bool reverse = false)
    {
        // Percentage amounts are computed from base stats, not current totals, so stacked effects
        // do not compound and a reverse call removes the same amount as long as the base stat is
        // unchanged.
        foreach (AttributeModifier a in item.attribute)
        {
            SkillModifier(a.valueType, a.value, a.attribute, reverse);
        }
    }

    public virtual void SkillModifier(SOSkill skill, bool reverse = false)
    {
		SkillModifier(skill.skillValueType, skill.skillValue, skill.skillModifier, reverse);
    }

    void SkillModifier(AttributeValueType skillValueType, float skillValue, AttributeType skillModifier, bool reverse = false)
    {
		// Example: a percentage skill of 0.2 on base attack 50 adds 10; the reverse call adds -10.
		float newValue = GetSkillvalueWithType(skillValueType, skillValue, GetBaseStatByAttribute(skillModifier));
		newValue  = reverse ? newValue  * -1 : newValue ; //Invers

		switch (skillModifier)
		{
		case AttributeType.MaxHp:
			// Keeps the HP ratio across a MaxHp change: 30 of 60 is 0.5, and +20 MaxHp gives 40 of
			// 80; the int cast truncates fractions.
			float oldPercentage = (float) currentHp / (float) MaxHp;
            this.maxHpModifier += (int) newValue;
			this.currentHp = (int) (oldPercentage * MaxHp);
			break;
		case AttributeType.Attack:
			attackModifier += newValue ;
			break;
		case AttributeType.Defense:
			defenseModifier += newValue ;
			break;
		case AttributeType.Accuracy:
			accuracyModifier +=  newValue ;
			break;
		case AttributeType.Speed:
			speedModifier += newValue ;
			break;
		case AttributeType.CritChances:
			critChancesModifier += newValue ;
			break;
		case AttributeType.DodgeChances:
			dodgeChancesModifier += newValue ;
			break;
		// GetBaseStatByAttribute returns 0 for this type, so a percentage-typed value computes to
		// 0 and only flat values change this modifier.
		case AttributeType.DamageRecived:
			damageRecievedModifier += newValue ;	
			break;
        }
    }

    /// <summary>
    /// Flat values pass through unchanged, while percentage values are multiplied by the given base
    /// stat.
    /// </summary>
    float GetSkillvalueWithType(AttributeValueType skillValueType, float skillValue, float baseValue = 1)
    {
        if (skillValueType == AttributeValueType.PercentageValue)
        {
			return  baseValue * skillValue;
        }
        else
        {
            return skillValue;
        }
    }

    #endregion Battle Action

    public virtual float GetBaseStatByAttribute(AttributeType type)
    {
        switch (type)
        {
            case AttributeType.MaxHp : return SOCreature.statistic.base_hp;
            case AttributeType.Attack: return SOCreature.statistic.base_attack;
            case AttributeType.Defense: return SOCreature.statistic.base_defense;
            case AttributeType.Accuracy: return SOCreature.statistic.base_accuracy;
            case AttributeType.Speed: return SOCreature.statistic.base_speed;
            case AttributeType.CritChances: return SOCreature.statistic.base_crit_chances;
            case AttributeType.DodgeChances: return SOCreature.statistic.base_dodge_chances;
            // Hp, DamageRecived and any other type fall through to 0.
            default : return 0;
        }
        
    }

	public float GetHPPercentage()
	{
		// Clamped to 0..1 for display.
		return Mathf.Clamp((float)Hp/(float)MaxHp, 0, 1);
	}
}


[System.Serializable]
public class MobsCreatureModel : BaseCreatureModel
{
    /// <summary>
    /// Created only by the MonsterCreature constructor; the parameterless constructor leaves it
    /// null.
    /// </summary>
    private BattleOccurenceCalculation battleOccurenceCalculation;

    #region Init

    public MobsCreatureModel(): base()
    {
    }

	public MobsCreatureModel(MonsterCreature pSoCreature): base(pSoCreature)
    {
        battleOccurenceCalculation = new BattleOccurenceCalculation(pSoCreature.monsterSkill);
    }

    /// <summary>
    /// Hides the base property; the cast throws if the loaded asset is not a MonsterCreature.
    /// </summary>
    public new MonsterCreature SOCreature
    {
        get
        {
            return (MonsterCreature)base.SOCreature;
        }
    }

    /// <summary>
    /// Hides the base Clone, so a call through a BaseCreatureModel reference returns the base type
    /// instead.
    /// </summary>
    public new MobsCreatureModel Clone()
	{
		MobsCreatureModel newModel = new MobsCreatureModel(this.SOCreature);
		return newModel;
	}
    #endregion Init

    public override float GetBaseStatByAttribute(AttributeType type)
    {
        switch (type)
        {
            case AttributeType.MaxHp: return SOCreature.statistic.base_hp;
            case AttributeType.Attack: return SOCreature.statistic.base_attack;
            case AttributeType.Defense: return SOCreature.statistic.base_defense;
            case AttributeType.Accuracy: return SOCreature.statistic.base_accuracy;
            case AttributeType.Speed: return SOCreature.statistic.base_speed;
            case AttributeType.CritChances: return SOCreature.statistic.base_crit_chances;
            case AttributeType.DodgeChances: return SOCreature.statistic.base_dodge_chances;
            default: return 0;
        }
    }

    public float ActionSpeed
    {
        // Inverse of speed: Speed 25 gives 4, and Speed 0 gives positive infinity through float
        // division.
        get { return 100 / Speed; }
    }

    public bool DoSkill()
    {
        return battleOccurenceCalculation.DoSkill();
    }
}
