/*
 * Pairs a list of item amounts with a currency price.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CraftingRequirement
{
    public List<ItemWithAmount> items;
    public Currency prices;
}
