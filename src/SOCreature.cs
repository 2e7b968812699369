/*
 * Creature data with a localized name, a sprite, a model prefab and statistics. Monsters extend it
 * with attribute and type, attack and death sounds, experience, currency and chance-based item
 * rewards, a skill and attack effects. Heroes extend it with an experience table.
 */
using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

[System.Serializable]
public class SOCreature : BaseObject
{
    public string GetCreatureName()
    {
        return LanguageManager.Instance.GetTextValue(objectID);
    }

    public Sprite creatureSprite;
    public GameObject creatureModel; //Prefabs
    public SOCharacterStatistic statistic;
}

public class MonsterCreature : SOCreature
{
    public CreatureAttributeType creatureAttributeType;
    public MonsterType monsterType;

    //audio
    public AudioClip audioAttack;
    public AudioClip audioDead;

    //rewards
    public int monsterExperience;
    public Currency monsterPrize;
    public List<ItemWithAmountAndChances> monsterRewards;

    public SOSkill monsterSkill;
    public BattleVfxSet normalAttackVfxSet;
}

public class HeroCreature : SOCreature
{
    public SOExperience experienceTable;
}
