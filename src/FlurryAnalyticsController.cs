/*
 * Sends gameplay events through a shared analytics service. The constructor starts a session as
 * soon as the singleton is built. Each public Log method builds an event name and a parameter
 * dictionary, then passes both to LogEvent, which adds player level, area name and app version
 * before sending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Analytics;
using Alriria.Core;

public class FlurryAnalyticsController : Singleton<FlurryAnalyticsController> {
	private IAnalytics service;

	private string _iosApiKey = "YOUR_FLURRY_IOS_API_KEY";
	private string _androidApiKey = "YOUR_FLURRY_ANDROID_API_KEY";	

	/// <summary>
	/// Because the session starts in the constructor, the first access to the singleton opens it
	/// with the two platform keys.
	/// </summary>
	public FlurryAnalyticsController() {			
		service = MonoSingleton<Flurry>.Instance;
		service.SetLogLevel (LogLevel.All);
		service.StartSession(_iosApiKey, _androidApiKey);
	}

	public void LogCompletedQuest(Quest quest) {
		string eventName = "Quest Completed - " + quest.questID;
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("Quest ID", quest.questID);
		param.Add ("Quest Name", quest.SOQuest.GetQuestName());

		LogEvent (eventName, param);
	}

	public void LogPetticleBonding(PetticleItem petticle) {
		string eventName = "Petticle Bond - " + petticle.SOPetticleRif.chemicalFormula;
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("Petticle ID", petticle.SOPetticleRif.objectID);
		param.Add ("Petticle Name", petticle.SOPetticleRif.GetPetticleName());

		LogEvent (eventName, param);
	}

	public void LogPotionCrafting(PotionItem potion, int amount) {
		// The category is the first of these names found in the potion's ID, checked in this
		// order. For example, an ID containing both Health and Speed reports Health, and an ID
		// matching none gives an event name ending in a bare dash and space.
		string[] categories = {"Health", "AllCure", "Accuracy", "Damage", "Defense", "Speed"};
		string category = string.Empty;

		foreach (var cat in categories) {
			if (potion.objectID.Contains(cat)) {
				category = cat;
				break;
			}
		}


		string eventName = "Potion Crafting - " + category;
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("Potion ID", potion.objectID);
		param.Add ("Potion Name", potion.GetItemName());
		param.Add ("Potion Amount", amount.ToString());

		LogEvent (eventName, param);
	}

	public void LogAchievement(AchievementItem achievement) {
		string eventName = "Achievement - " + achievement.achievementID;
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("Achievement ID", achievement.achievementID);
		param.Add ("Achievement Name", achievement.SOAchievement.GetAchivementName());

		LogEvent (eventName, param);
	}

	public void LogOpenChempendium() {
		string eventName = "Chempendium";
		Dictionary<string, string> param = new Dictionary<string, string> ();

		LogEvent (eventName, param);
	}

	public void LogProgress(string areaname) {
		string eventName = "Progress - " + areaname;
		Dictionary<string, string> param = new Dictionary<string, string> ();

		LogEvent (eventName, param);
	}

	public void LogBattle(bool isLose,
        string battleDuration, string damageDealt, string damageReceived, string hpHealed, 
		string equippedBook, string equippedPetticle, string enemyList, 
		string potionUsed, string loseable)
	{
		// Won and lost battles get separate event names, while the figures go into the parameters.
		string eventName = "Battle - " + (isLose ? "Lost" : "Won");
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("Battle Duration", battleDuration);
		param.Add ("Total Damage Dealt", damageDealt);
		param.Add ("Total Damage Recieve", damageReceived);
		param.Add ("Equipped Book", equippedBook);
		param.Add ("Equipped Petticles", equippedPetticle);
		param.Add ("Enemy List", enemyList);

		LogEvent (eventName, param);
	}

	/// <summary>
	/// Adds the shared keys to the caller's dictionary. Dictionary.Add throws on a duplicate key,
	/// so callers must pass a fresh dictionary without these three keys, as every Log method here
	/// does.
	/// </summary>
	private void LogEvent (string eventName, Dictionary<string, string> param)
	{
		param.Add ("Player Level", Singleton<PartyManager>.shared().GetRoubStatistic().Level.ToString());
		param.Add ("Area", GameHelper.GetAreaName());
		param.Add ("App Version", BundleVersion.GetVersion());

		service.LogEvent (eventName, param);
	}

	/// <summary>
	/// Marked Conditional on UNITY_EDITOR, so outside the editor the compiler removes calls to it,
	/// including the evaluation of their arguments.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void Assert (bool condition, string message)
	{
		if (!condition) {
			Debug.LogError (message);
		}
	}
	
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void AssertNotNull (object target, string message)
	{
	}
}
