/*
 * Singleton battle statistics: fields filled by other code, a per-frame duration counter, and two
 * formatted reports, a key/value dictionary and a multiline text block.
 */
using UnityEngine;
using Alriria.Core;
using System.Collections.Generic;

public class BattleLog : SingletonMonoBehaviour<BattleLog> {

	public int playerLevel;
	public int playerTotalDamageDealt;
	public int playerTotalDamageReceived;
	public int playerTotalHpHealed;
	public float battleDuration;
	public bool battleIsLost;
	public bool battleIsLoseable;
	public string equippedBook = string.Empty;
	public string enemyList = string.Empty;
	public string petticleUsed = string.Empty;
	public string potionUsed = string.Empty;

	// Use this for initialization
	void Start ()
	{
		// Only the duration and the two flags are reset; the damage, heal and text fields keep
		// their values.
		battleDuration = 0f;
		battleIsLost = false;
		battleIsLoseable = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Time.deltaTime is scaled by Time.timeScale, so time spent at scale zero is not counted.
		battleDuration += Time.deltaTime;
	}

	public Dictionary<string, string> ToDictionary()
	{
		// Duration uses "#.##", which rounds to two decimals and prints no leading zero: 12.3456
		// gives "12.35s", 0.5 gives ".5s" and 0 gives just "s". Player level appears only in
		// ToString.
		return new Dictionary<string, string>()
		{
			{"Battle Duration", battleDuration.ToString("#.##")+"s"},
			{"Total Damage Dealt", playerTotalDamageDealt.ToString()},
			{"Total Damage Recieve", playerTotalDamageReceived.ToString()},
			{"Total HP Healed", playerTotalHpHealed.ToString()},
			{"Equipped Book", equippedBook},
			{"Equipped Petticles", petticleUsed},
			{"Enemy List", enemyList},
			{"Potion Used", potionUsed},
			{"Battle is Lost", battleIsLost.ToString()},
			{"Battle is Loseable", battleIsLoseable.ToString()},
		};
	}

	public override string ToString()
	{
		string result = "######  BATTLE LOGS   ######\n";
		result += "Player Level\t : "+playerLevel+"\n";
		result += "Equiped Book\t : "+equippedBook+"\n";
		result += "Equiped Petticles\t : "+petticleUsed+"\n";
		result += "Enemy List  \t : "+enemyList+"\n";
		result += "Total Dmg Dealt\t : "+playerTotalDamageDealt+"\n";
		result += "Total Dmg Recieved\t : "+playerTotalDamageReceived+"\n";
		result += "Total HP Healed\t : "+playerTotalHpHealed+"\n";
		result += "Potion Used\t : "+potionUsed+"\n";
		result += "Battle Duration\t : "+battleDuration+"\n";
		result += "Battle is Lost\t : "+battleIsLost+"\n";
		result += "Battle is Loseable\t : "+battleIsLoseable+"\n";

		return result;
	}
}
