/*
 * Petticle data asset with sprites, models, combat numbers and a skill. The name and description
 * are localized from their key fields, and GetPetticleCard reads the bonding requirement.
 */
using UnityEngine;
using System;
using Alriria.Core;
using SmartLocalization;

[Serializable]
public class SOPetticle : BaseObject {
    public string itemDescriptionKey;

    public string objectName;

	public Sprite objectSprite;

	public Sprite objectStandingSprite;

	public GameObject objectAtomicStructure;

	public GameObject objectModel;

	public GameObject objectBondingModel;

	public GameObject objectVFXBondingModel;

    public AudioClip audioAttack = null;
	
	public float actionCooldownTime;

	public int actionPoint;

	public int maxLevel;

	public CreatureAttributeType attributeElement;

	public PetticleBondingType petticleType;

	public CraftingRequirement bondingRequirement = null;

	public float petticleDamageMultiplier;

	public BattleVfxSet normalDamageVfx = null;

	public SOSkill soSkill = null;

    public string GetPetticleName()
    {
        return LanguageManager.Instance.GetTextValue(objectName);
    }
    public string GetPetticleDescription() {
        return LanguageManager.Instance.GetTextValue(itemDescriptionKey);
    }

    public SOItem GetPetticleCard() {
        // Returns the first item in bondingRequirement that is a CardItem, or null if there is
        // none. bondingRequirement must be set.
        foreach (ItemWithAmount item in bondingRequirement.items) {
            if (item.item is CardItem) {
                return item.item;
            }
        }
        
        return null;
    }

}
