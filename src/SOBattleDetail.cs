/*
 * Battle data: a lose flag, event states for the normal and losing outcomes, and a boss flag.
 */
using UnityEngine;
using Alriria.Core;
using System;

[System.Serializable]
public class SOBattleDetail : BaseObject
{
    public bool loseAble;
    public SOEventState eventState;
    public SOEventState loseEventState;
    public bool isBoss = false;
}
