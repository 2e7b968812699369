/*
 * Ingredient item type that adds no members beyond SOItem.
 */
using SmartLocalization;
using UnityEngine;

[System.Serializable]
public class IngredientItem : SOItem
{
}
