/*
 * Asset that holds a character's base stat values as plain floats.
 */
using UnityEngine;

[System.Serializable]
public class SOCharacterStatistic : ScriptableObject {
    public float base_hp;
    public float base_attack;
    public float base_defense;
    public float base_speed;
    public float base_accuracy;
    public float base_crit_chances;
    public float base_dodge_chances;
}
