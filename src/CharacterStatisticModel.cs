/*
 * Serializable level, experience and current HP for a character; the parameterless constructor
 * gives level 1, 0 experience and 100 HP, and Clone copies all three.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CharacterStatisticModel
{
	public int level;
	public int experience;
	public int currentHp;

	public CharacterStatisticModel(int lvl, int exp, int hp)
	{
		level = lvl;
		experience = exp;
		currentHp = hp;
	}
	public CharacterStatisticModel() : this(1,0,100){}
	
	public CharacterStatisticModel Clone()
	{
		CharacterStatisticModel ret = new CharacterStatisticModel(level, experience, currentHp);
		return ret;
	}
}
