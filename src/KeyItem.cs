/*
 * Key item type used for ItemList's quest items; it adds nothing to SOItem.
 */
using SmartLocalization;
using UnityEngine;

[System.Serializable]
public class KeyItem : SOItem
{
}
