/*
 * Asset that groups item definitions into separate lists, one for each item kind.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemList : ScriptableObject
{
    public List<EquipmentItem> equipments;
    public List<KeyItem> questItems;
    public List<PotionItem> potions;
    public List<CardItem> cards;
    public List<OrbItem> orbs;
}
