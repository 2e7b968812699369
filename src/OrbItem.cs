/*
 * Orb item type whose only addition to SOItem is its shape.
 */
using SmartLocalization;
using UnityEngine;


[System.Serializable]
public class OrbItem : SOItem
{
    public OrbShape orbShape;

}
