/*
 * Works out a damage multiplier from a four-step attribute cycle: Damage, Defense, Accuracy,
 * Speed, then back to Damage. A target one step ahead of the attacker's attribute gets the
 * strength multiplier, and a target one step behind gets the weakness multiplier. Both multipliers
 * are chosen by attribute level.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;

public class AttributeCycleModifier : Singleton<AttributeCycleModifier> {

    List<float> strengthModifier;
    List<float> weaknessModifier;
    List<CreatureAttributeType> attributeTypeCycle;

    public AttributeCycleModifier()
    {
        strengthModifier = new List<float>();
        strengthModifier.Add(1.5f);
        strengthModifier.Add(2f);
        strengthModifier.Add(2.5f);

        weaknessModifier = new List<float>();
        weaknessModifier.Add(0f);
        weaknessModifier.Add(0.35f);
        weaknessModifier.Add(0.5f);

        attributeTypeCycle = new List<CreatureAttributeType>();
        attributeTypeCycle.Add(CreatureAttributeType.Damage);
        attributeTypeCycle.Add(CreatureAttributeType.Defense);
        attributeTypeCycle.Add(CreatureAttributeType.Accuracy);
        attributeTypeCycle.Add(CreatureAttributeType.Speed);
    }

    /// <summary>
    /// attributeLevel must be 1 to 3, because it indexes the three-entry modifier lists. For
    /// example, Defense at level 2 against Accuracy (one step ahead) gives 2.0, against Damage (one
    /// step behind) gives 0.35, and against Speed gives 1.
    /// </summary>
    public float GetPetticleDamageValue(CreatureAttributeType damageAttribute,int attributeLevel, CreatureAttributeType targetAttribute)
    {
        float originalDamageValue = 1;

        int petticleAttributeIndex = attributeTypeCycle.IndexOf(damageAttribute);
        int prevIndex = petticleAttributeIndex - 1;
        // These checks wrap around the cycle, so Speed's next entry is Damage and Damage's
        // previous entry is Speed.
        if (prevIndex < 0)
        {
            prevIndex = attributeTypeCycle.Count - 1;
        }

        int postIndex = petticleAttributeIndex + 1;
        if (postIndex >= attributeTypeCycle.Count)
        {
            postIndex = 0;
        }

        if(attributeTypeCycle[prevIndex] == targetAttribute)
        {
            return originalDamageValue * weaknessModifier[attributeLevel-1];
        }else if(attributeTypeCycle[postIndex] == targetAttribute)
        {
            return originalDamageValue * strengthModifier[attributeLevel-1];
        }
        return originalDamageValue;
    }
}
