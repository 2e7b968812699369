/*
 * Groups a partner petticle, a damage multiplier and a combo skill with its string ID.
 */
using UnityEngine;
using System.Collections;using System.Collections.Generic;

[System.Serializable]
public class PetticleComboRif
{
    public SOPetticleRif petticlePartner;
    public float petticleDamageMultiplier;
    public SOSkill comboSkill;
    public string comboSkillID;
}
