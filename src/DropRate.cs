/*
 * Holds a monster creature reference and a reward bundle of currency, experience and items.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class MobsWithSpawnRate
{
    public MonsterCreature soCreature;
}

[Serializable]
public class MobsRewards
{
    public Currency currency;
    public int exp;
    public List<ItemWithAmount> items;

    /// <summary>
    /// Starts with zero values and an empty list rather than nulls.
    /// </summary>
    public MobsRewards()
    {
        this.currency = new Currency();
        this.exp = 0;
        this.items = new List<ItemWithAmount>();
    }
}
