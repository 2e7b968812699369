/*
 * Player creature state on top of BaseCreatureModel: level and experience from a HeroCreature
 * experience table, one weapon slot, five potion slots and stat modifiers. Equipping moves one
 * unit from an InventoryController stack, or from the passed item, into a separate one-count slot
 * item. Removing returns the slot's quantity to the matching stack if one exists. Equipment
 * changes leave modifiers alone until CalculateModifier runs.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;

[System.Serializable]
public class PlayerCreatureModel : BaseCreatureModel
{
	public int level;
	public int experience;
	public List<InventoryItem> potions;
	public InventoryItem weapon;
	
	public PlayerCreatureModel(SOCreature pSoCreature) : base(pSoCreature)
	{
		soCreature = pSoCreature;
		objectID = pSoCreature.objectID;
		level = 1;
		experience = 0;
		ResetPotions();
		currentHp = this.MaxHp;
	}

	public EquipmentItem Weapon
	{
		// Null both when nothing is held and when the held item is not an EquipmentItem; setting
		// goes through SetWeapon.
		get
		{
			if (this.weapon != null)
				return this.weapon.SOItem as EquipmentItem;
			return null;
		} set {
			this.SetWeapon(value);
		}
	}

	public void RefreshData()
	{
		// Clears slots whose item reports isNull, so later checks only need a null test.
		if (this.weapon != null && this.weapon.isNull())
		{
			this.weapon = null;
		}

		for (int i = 0; i < this.potions.Count; i++) {
			if (this.potions[i] != null && this.potions[i].isNull()) {
				this.potions[i] = null;
			}
		}

		// Weapon and passive modifiers are not reapplied here; CalculateModifier does that.
		this.ResetModifier();
	}
	
	void ResetPotions()
	{
		// Replacing the list drops slot contents without returning them to inventory, unlike
		// RemovePotionAtIndex.
		int maxPotions = 5;
		if (potions != null)
			potions = null;
		potions = new List<InventoryItem>();
		
		for (int i = 0; i < maxPotions; i++)
		{
			potions.Add(null);
		}
	}

	public PlayerCreatureModel Clone()
	{
		// Constructor defaults are overwritten with progress and HP. The weapon and the potion
		// list are assigned by reference, so the clone and the original share their slots.
		PlayerCreatureModel clone = new PlayerCreatureModel(this.SOCreature);
		clone.level = this.level;
		clone.experience = this.experience;
		clone.currentHp = this.currentHp;
		clone.weapon = this.weapon;
		clone.potions = this.Potions;
		return clone;
	}

    public override string ToString()
    {
        string s = string.Empty;
        s += base.ToString();
        s += "Level : " + this.Level + " (" + this.Experience + "/" + this.ToNextLevelExp + " (" + this.ExpPercentageLevel + "%) )\n";
		s += "HP : " + this.Hp + "/" + this.MaxHp + "\n";
		s += "Weapon : " + ((this.weapon != null && !this.weapon.isNull()) ? this.weapon.SOItem.GetItemName() : "(none)")  + "\n";
        s += "Potions : \n";

		if (this.Potions != null)
		{
			for (int i = 0; i < this.Potions.Count; i++)
			{
				InventoryItem item = this.Potions[i];
				s += " - ";
				s += item != null && !item.isNull() ? item.ToString() : " (none) ";
				s += "\n";
			}
		}
        return s;
    }
	
	public List<InventoryItem> Potions
	{
		get {
			return potions;
		}
	}
	
	public bool UsePotionSlot(InventoryItem item)
	{
		// Matches with == and returns true once a slot matches, even if that slot had nothing left
		// to spend.
		for (int i = 0; i < this.Potions.Count; i++)
		{
			if(this.Potions[i] == item)
			{
				this.UsePotionSlotAtIndex(i);
				return true;
			}
		}
		return false;
	}
	
	public InventoryItem UsePotionSlotAtIndex(int idx)
	{
		// Spends one unit and returns the slot item, or null for an empty or used-up slot. A slot
		// at zero stays in place until RefillPotions, and an index outside 0..4 throws.
		if(this.Potions[idx] != null && !this.Potions[idx].isNull() && this.Potions[idx].quantity > 0)
		{
			this.Potions[idx].quantity--;
			return this.Potions[idx];
		}
		return null;
	}
	
	public void SetPotionAtIndex(int idx, InventoryItem item)
	{
		// An occupied slot is first emptied back into inventory. Then one unit moves from item
		// into a new one-count slot item, so a stack of 4 drops to 3.
		if (item == null) {
			return;
		}
		if(this.Potions[idx] != null && !this.Potions[idx].isNull())
		{
			this.RemovePotionAtIndex(idx);
		}
        item.quantity--;
		InventoryItem inv = new InventoryItem(item.SOItem, 1);
		this.Potions[idx] = inv;
	}
	
	public void RemovePotionAtIndex(int idx)
	{
		// Requires a non-null slot. If no inventory stack exists for the same SOItem, the slot's
		// quantity is simply dropped.
		if(Singleton<InventoryController>.shared().GetItem(this.Potions[idx].SOItem) != null)
		{
			Singleton<InventoryController>.shared().GetItem(this.Potions[idx].SOItem).quantity += this.Potions[idx].quantity;
		}
		this.Potions[idx] = null;
	}
	
	public InventoryItem GetPotionAtIndex(int idx)
	{
		if(idx < this.Potions.Count)
		{
			return this.Potions[idx];
		}
		return null;
	}
	
	public void RemoveAllPotionSlot()
	{
		this.ResetPotions();
	}
	
	public void RefillPotions()
	{
		// Only used-up slots change. A slot at 0 with a stack of 2 goes through SetPotionAtIndex,
		// which returns the 0 units and then moves one, leaving 1 in the stack and 1 in the slot.
		for (int i = 0; i < this.Potions.Count; i++) {
			InventoryItem potion = this.Potions[i];
			if (potion == null) {
				continue;
			}
			if (potion.isNull()) {
				continue;
			}
			if (potion.quantity <= 0) {
				// A missing inventory entry counts as no stock, so the slot is cleared.
				InventoryItem item = Singleton<InventoryController>.shared().GetItem(potion.SOItem);
				if (item != null && item.quantity > 0) {
					this.SetPotionAtIndex(i, item);
				} else {
					this.RemovePotionAtIndex(i);
				}
			}
		}
	}

	public bool SetWeapon(EquipmentItem weaponItem)
	{
		// Without an inventory stack, a temporary one-count item is made, so the equip still works
		// and only the temporary is decremented.
		InventoryItem item = Singleton<InventoryController>.shared().GetItem(weaponItem);
		if (item == null)
		{
			item = new InventoryItem(weaponItem, 1);
		}
		return this.SetWeapon(item);
	}
	
	public bool SetWeapon(InventoryItem weaponItem)
	{
		// The old weapon goes back to inventory before the type check, so a non-equipment argument
		// leaves the slot empty and returns false.
		if (this.Weapon != null)
		{
			this.RemoveWeapon();
		}
		
		if(weaponItem.SOItem is EquipmentItem)
		{
            weaponItem.quantity--;
			this.weapon = new InventoryItem(weaponItem.SOItem, 1);
			return true;
		}
		return false;
	}
	
    public void RemoveWeapon()
    {
		// Requires a weapon to be set; its quantity rejoins the matching inventory stack, if any.
		if(Singleton<InventoryController>.shared().GetItem(this.weapon.SOItem) != null)
		{
			Singleton<InventoryController>.shared().GetItem(this.weapon.SOItem).quantity += this.weapon.quantity;
		}
        this.weapon = null;
    }
	
	void CalculateWeaponModifier()
	{
		if(this.weapon != null)
		{
			if(this.weapon.SOItem != null)
			{
				// Assumes the SOItem is an EquipmentItem, and applies its modifiers in list order.
				foreach (AttributeModifier mod in (this.weapon.SOItem as EquipmentItem).attribute) {
					this.AddModifier(mod);
				}
			}
		}
	}
	
	void AddModifier(AttributeModifier mod)
	{
        // Percentage values multiply the stat's current property by mod.value with no division by
        // 100, unlike AttributeModifier.CalculateValue, so Attack 50 with value 0.2 adds 10. MaxHp
        // results are truncated to int. Status types set immunity flags whatever the value, and
        // attributes without a case are ignored.
        switch (mod.attribute)
        {
            case AttributeType.MaxHp:
                if (mod.valueType == AttributeValueType.PercentageValue)
                {
                    this.maxHpModifier += (int)(this.MaxHp * mod.value);
                }
                else
                {
                    this.maxHpModifier += (int)mod.value;
                }
                break;
				
            case AttributeType.Attack:
                if (mod.valueType == AttributeValueType.PercentageValue)
                {
                    this.attackModifier += (this.Attack * mod.value);
                }
                else
                {
                    this.attackModifier += mod.value;
                }
                break;
				
            case AttributeType.Defense:
                if (mod.valueType == AttributeValueType.PercentageValue)
                {
                    this.defenseModifier += (this.Defense * mod.value);
                }
                else
                {
                    this.defenseModifier += mod.value;
                }
                break;
				
            case AttributeType.Accuracy:
                if (mod.valueType == AttributeValueType.PercentageValue)
                {
                    this.accuracyModifier += (this.Accuracy * mod.value);
                }
                else
                {
                    this.accuracyModifier += mod.value;
                }
                break;
				
            case AttributeType.Speed:
                if (mod.valueType == AttributeValueType.PercentageValue)
                {
                    this.speedModifier += this.Speed * mod.value;
                }
                else
                {
                    this.speedModifier += mod.value;
                }
                break;
				
            case AttributeType.CritChances:
                if (mod.valueType == AttributeValueType.PercentageValue)
                {
                    this.critChancesModifier += this.CriticalChances * mod.value;
                }
                else
                {
                    this.critChancesModifier += mod.value;
                }
                break;
				
            case AttributeType.DodgeChances:
                if (mod.valueType == AttributeValueType.PercentageValue)
                {
                    this.dodgeChancesModifier += this.DodgeChances * mod.value;
                }
                else
                {
                    this.dodgeChancesModifier += mod.value;
                }
                break;
				
            case AttributeType.DamageRecived:
                if (mod.valueType == AttributeValueType.PercentageValue)
                {
                    this.damageRecievedModifier += this.damageRecievedModifier * mod.value;
                }
                else
                {
                    this.damageRecievedModifier += mod.value;
                }
                break;

            case AttributeType.StatusFreeze:
                this.immuneFreeze = true;
                break;

            case AttributeType.StatusConfuse:
                this.immuneConfuse = true;
                break;

            case AttributeType.StatusBlind:
                this.immuneBlind = true;
                    break;

        }
    }
	
	void CalculatePassivePetticleModifier(SOSkill passiveSkills)
	{
		if (passiveSkills == null) {
			return;
		}
		foreach (AttributeModifier mod in passiveSkills.passiveSkills) {
			this.AddModifier(mod);
		}
	}

    public void CalculateModifier(SOSkill passiveSkills)
    {
        // Weapon modifiers go in before passive skill modifiers.
        this.ResetModifier();
		this.CalculateWeaponModifier();
		this.CalculatePassivePetticleModifier(passiveSkills);
    }
	
	#region Property
	
	public int MaxLevel
	{
		get
		{
			// The max level is one more than the threshold count, so 9 thresholds allow level 10;
			// non-hero creatures stay at level 1.
			int toNextLevelExpCount = 0;
			if (this.SOCreature is HeroCreature)
			{
				var pHeroCreature = this.SOCreature as HeroCreature;
				toNextLevelExpCount = pHeroCreature.experienceTable.ToNextLevelExp.Count;
			}
			return 1 + toNextLevelExpCount;
		}
	}
	
	public int Level {
		get {
			return this.level;
		} set {
			// The level is clamped to 1..MaxLevel, and requesting a value other than the current
			// level refills HP to MaxHp.
			bool isUpdated = (this.level != value);
			this.level = value;
			this.level = Mathf.Clamp(this.level, 1, this.MaxLevel);
			if (isUpdated) {
				this.Hp = this.MaxHp;
			}
		}
	}
	
	public int Experience {
		get
		{
			return this.experience;
		} 
		
		set
		{			
			// Assignment replaces the stored value, so gains must be added to the current value.
			// Thresholds from index Level-1 are spent in one pass: at level 1 with table [100,
			// 200, 400], assigning 350 reaches level 3 with 50 left.
			this.experience = value;
			if (Level < this.MaxLevel && this.SOCreature is HeroCreature)
			{
                var pHeroCreature = this.SOCreature as HeroCreature;
                for (int i = 0; i < pHeroCreature.experienceTable.ToNextLevelExp.Count; i++)
				{
					if (i < this.Level - 1)
						continue;
					
					if (this.experience >= pHeroCreature.experienceTable.ToNextLevelExp[i])
					{
                        this.experience -= pHeroCreature.experienceTable.ToNextLevelExp[i];
						this.Level += 1;
					}
				}
			}
		}
	}
	
	public int ToNextLevelExp
	{
		get 
		{
			// At level 2 with table [100, 200], this gives 200. At max level or for non-heroes,
			// Experience itself is returned, so the percentage reads 100 whenever experience is
			// non-zero.
			if (this.Level < this.MaxLevel && this.SOCreature is HeroCreature)
			{
                var pHeroCreature = this.SOCreature as HeroCreature;
                return pHeroCreature.experienceTable.ToNextLevelExp[this.Level - 1];
			}
			return this.Experience;
		}
	}
	
	public float ExpPercentageLevel {
		get {
			return (((float)this.Experience / (float)this.ToNextLevelExp) * 100f);
		}
	}
	
	#endregion
	
	#region Overridden Get Base Attribute
	public override float GetBaseStatByAttribute(AttributeType type)
	{
        switch (type)
        {
            // Level 3 with base_hp 20 gives 3 + 20 + 30 = 53, and attack follows the same shape.
            case AttributeType.MaxHp:
                return ((float)this.Level + (this.SOCreature.statistic.base_hp) + ((float)this.Level * this.SOCreature.statistic.base_hp / 2f));

            case AttributeType.Attack:
                return ((float)this.Level + (this.SOCreature.statistic.base_attack) + ((float)this.Level * this.SOCreature.statistic.base_attack / 2f));

            case AttributeType.Defense:
                // Defense scales by a fifth, so level 3 with base 10 gives 3 + 10 + 6 = 19.
                return ((float)this.Level + (this.SOCreature.statistic.base_defense) + ((float)this.Level * this.SOCreature.statistic.base_defense / 5f));

            case AttributeType.Accuracy:
                // Accuracy scales by a third and the sum is halved, so level 2 with base 9 gives
                // (2 + 9 + 6) / 2 = 8.5.
                return ((((float)this.Level + (this.SOCreature.statistic.base_accuracy) + ((float)this.Level * this.SOCreature.statistic.base_accuracy / 3f)) / 2f));

			case AttributeType.Speed :
				// Speed, crit and dodge chances do not grow with level, and unlisted attributes
				// give 0.
				return this.SOCreature.statistic.base_speed;

			case AttributeType.CritChances :
				return this.SOCreature.statistic.base_crit_chances;

			case AttributeType.DodgeChances :
				return this.SOCreature.statistic.base_dodge_chances;
            default:
                return 0f;
        }
	}
	#endregion

    public float SummoningSpeed
    {
        get
        {
            // Speed 25 gives 4, and Speed 0 gives float infinity.
            return 100f / this.Speed;
        }
    }
}
