/*
 * Base for ScriptableObject assets, giving each a string identifier.
 */
using UnityEngine;
using System;

[System.Serializable]
public abstract class BaseObject : ScriptableObject
{
    public string objectID;
}
