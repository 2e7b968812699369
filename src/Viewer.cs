/*
 * Draws a developer overlay with Unity's immediate-mode GUI while isVisible is set. Four stacked
 * toggles in the bottom-right corner each open a panel: server API calls, cheats, helper buttons
 * or state readouts. The toggle states, section flags and scroll offsets live in fields so they
 * survive between OnGUI passes, and Awake must size the flag lists before the first draw. The
 * public methods expose single GameHelper calls, most of which the Helper panel also offers.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.CrashLog;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Alriria.Core;

using UnityEngine.UI;

public class Viewer : MonoBehaviour
{
	/// <summary>
	/// Credentials sent by the Login button in the API panel.
	/// </summary>
	[Header("Debug Data")]
	public string user_name = "student1";
	public string password = "YOUR_PASSWORD";

	/// <summary>
	/// Checked first in OnGUI; when false, nothing is drawn at all.
	/// </summary>
	public bool isVisible = false;

	/// <summary>
	/// Open state of the four corner toggles, written back from GUI.Toggle on every pass.
	/// </summary>
	bool showApiButton = false;
	bool showButton = false;
	bool showInfo = false;
	bool showCheat = false;
	/// <summary>
	/// Section flags indexed by casting a showInfoType or cheatListType value to int; info sections
	/// start shown and cheat sections start hidden.
	/// </summary>
	List<bool> infos = new List<bool> ();
	List<bool> cheats = new List<bool> ();
	/// <summary>
	/// Tracks which way SpeedToggle last switched.
	/// </summary>
	bool spdUp = false;
	/// <summary>
	/// Kept in fields because GUILayout.BeginScrollView returns the updated offset each pass, and
	/// it must be passed back in on the next one.
	/// </summary>
	Vector2 scrollPos = Vector2.zero;
	Vector2 scrollPosCheat = Vector2.zero;

	public void Awake(){
		// One slot per enum name, so the cast indexing holds only while the enum values run from
		// zero without gaps.
		for (int i = 0; i < Enum.GetNames (typeof(showInfoType)).Length; i++) {
			infos.Add (true);
		}
		for (int i = 0; i < Enum.GetNames (typeof(cheatListType)).Length; i++) {
			cheats.Add (false);
		}
	}

	public void SaveGame(){
		GameHelper.SaveGame ();
	}

	public void ResetData(){
		GameHelper.ResetData ();
	}

	public void AddAllItems(){
		GameHelper.GetAllItems ();
	}

	public void AddAllPetticleRif(){
		GameHelper.GetAllPetticleRif ();
	}

	public void AllStateTrue(){
		GameHelper.SetAllState (true);
	}

	public void AllStateFalse(){
		GameHelper.SetAllState (false);
	}

	/// <summary>
	/// Experience moves by a fixed 100 points; ExperienceDown passes a negative gain.
	/// </summary>
	public void ExperienceUp(){
		GameHelper.ExpGain (100);
	}

	public void ExperienceDown(){
		GameHelper.ExpGain (-100);
	}
		
	public void AddCash(){
		GameHelper.GetHalfFullCash ();
	}

	/// <summary>
	/// Alternates starting from spdUp false: the first call speeds movement up, the next slows it
	/// down, and so on.
	/// </summary>
	public void SpeedToggle(){
		spdUp = !spdUp;
		if (spdUp) {
			GameHelper.MoveSpeedUp ();
		} else {
			GameHelper.MoveSpeedDown ();
		}
	}

	public void CompleteAllQuest(){
		GameHelper.CompleteAllQuest ();
	}

	public void TriggerObjectSpawner(){
		GameHelper.TriggerObjectEvent ();
	}

	void OnGUI(){
		if (!isVisible) {
			return;
		}
		// The assignment inside the condition stores the toggle's new state and tests it in one
		// step. The 70x20 toggles form a column from Screen.height-80 down to Screen.height-20,
		// with API on top and Info at the bottom. The opened panels stack from the top-left in the
		// order API, Cheat, Helper, Info.
		if (showApiButton = GUI.Toggle (new Rect (Screen.width - 70, Screen.height - 80, 70, 20), showApiButton, "API")) {
			GUILayout.BeginVertical ("box");
			AddApiButtons ();
			GUILayout.EndVertical ();
		}
		if (showCheat = GUI.Toggle (new Rect (Screen.width - 70, Screen.height - 60, 70, 20), showCheat, "Cheat")) {
			GUILayout.BeginVertical ("box");
			AddCheats ();
			GUILayout.EndVertical ();
		}
		if (showButton = GUI.Toggle (new Rect (Screen.width - 70, Screen.height - 40, 70, 20), showButton, "Helper")) {
			GUILayout.BeginVertical ("box");
			AddButtons ();
			GUILayout.EndVertical ();
		}
		if (showInfo = GUI.Toggle (new Rect (Screen.width - 70, Screen.height - 20, 70, 20), showInfo, "Info")) {
			GUILayout.BeginVertical ("box");
			AddInfos ();
			GUILayout.EndVertical ();
		}
	}

	void AddApiButtons(){
		GUILayout.BeginHorizontal ();
		// Serialises the whole game state, logs it, and writes it to jsonOutput.txt through
		// FileWriter.
		if (GUILayout.Button ("All Json")) {
			string jsonString = JsonGameData.PopulateJsonString ();
			Debug.Log (jsonString);
			FileWriter.Write ("jsonOutput.txt", jsonString);
		}
		GUILayout.EndHorizontal ();
		GUILayout.BeginHorizontal ();
		// Logs in with the debug credentials above; Logout sends the master token held by the
		// session manager.
		if (GUILayout.Button ("Login")) {
			LoginApiClient loginClient = new LoginApiClient ();
			loginClient.Login (user_name, password);
		}
		if (GUILayout.Button ("Logout")) {
			LogoutApiClient logoutClient = new LogoutApiClient ();
			logoutClient.Logout (GameSessionManager.shared ().masterToken);
		}
		// New Game, Save, Load, Delete and Game Complete all target slot 0.
		if (GUILayout.Button ("New Game")) {
			NewSaveGameApiClient newGameClient = new NewSaveGameApiClient ();
			newGameClient.NewGame (GameManager.platformType, 0);
		}
		if (GUILayout.Button ("Save")) {
			string jsonString = JsonGameData.PopulateJsonString ();
			SaveGameApiClient saveGameClient = new SaveGameApiClient ();
			saveGameClient.Save (GameManager.platformType, jsonString, 0);
		}
		GUILayout.EndHorizontal ();

		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("Game Slots")) {
			GameSlotApiClient gameSlotClient = new GameSlotApiClient ();
			// The slot list is only logged, from inside the callback.
			gameSlotClient.GetSlots ((GameSlotsJsonResponse response) => {
				Debug.Log (response.ToString ());
			});
		}
		if (GUILayout.Button ("Load")) {
			LoadGameApiClient loadGameClient = new LoadGameApiClient ();
			loadGameClient.Loadgame (0);
		}
		if (GUILayout.Button ("Delete")) {
			DeleteSaveGameApiClient deleteClient = new DeleteSaveGameApiClient ();
			deleteClient.Delete (0);
		}
		GUILayout.EndHorizontal ();


		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("Game Complete")) {
			GameCompleteApiClient gameCompleteClient = new GameCompleteApiClient ();
			gameCompleteClient.GameCompleted (0);
		}


		GUILayout.EndHorizontal ();
	}

	void AddCheats(){
		GUILayout.BeginHorizontal ();
		cheats [(int)cheatListType.item]			= GUILayout.Toggle (cheats [(int)cheatListType.item], "Item");
		cheats [(int)cheatListType.warp]			= GUILayout.Toggle (cheats [(int)cheatListType.warp], "Warp");
		cheats [(int)cheatListType.quest]			= GUILayout.Toggle (cheats [(int)cheatListType.quest], "Quest");
		cheats [(int)cheatListType.gamestate]		= GUILayout.Toggle (cheats [(int)cheatListType.gamestate], "GameState");
		cheats [(int)cheatListType.achievement]		= GUILayout.Toggle (cheats [(int)cheatListType.achievement], "Achievement");
		GUILayout.EndHorizontal ();
		scrollPosCheat = GUILayout.BeginScrollView(scrollPosCheat);
        if (cheats[(int)cheatListType.quest])
        {
			// Loads every quest asset from Resources on each GUI pass while this section is open.
			SOQuest[] quests = Resources.LoadAll<SOQuest> ("GameAsset/QuestList");
			foreach (SOQuest quest in quests) {
				if (GUILayout.Button ("Compelete " + quest.objectID + " " + quest.GetQuestName ())) {
					Quest newQuest = new Quest (quest);
					QuestController.shared ().AddQuest (quest, false);
					QuestController.shared ().DeliverQuest (quest, false, true);
				}
			}
		}
		if (cheats [(int)cheatListType.warp]) {
			GUILayout.Label ("Quick Portal");
			if (GUILayout.Button ("CU")) {
				// Each portal clears the stored player transform with an empty name and zero
				// vectors before loading its scene, the same steps GoToScene takes.
				MiscGameDataManager.shared ().SetPlayerTransform (string.Empty, Vector3.zero, Vector3.zero);
				SceneManager.LoadScene ("Scene.Campungku");
			}
			if (GUILayout.Button ("RA-Entrance")) {
				MiscGameDataManager.shared ().SetPlayerTransform (string.Empty, Vector3.zero, Vector3.zero);
				SceneManager.LoadScene ("Scene.Reacta.Entrance");
			}
			if (GUILayout.Button ("RA-SLR")) {
				MiscGameDataManager.shared ().SetPlayerTransform (string.Empty, Vector3.zero, Vector3.zero);
				SceneManager.LoadScene ("Scene.ReacTa.SilverLineRough");
			}
			if (GUILayout.Button ("RA-WestGlow")) {
				MiscGameDataManager.shared ().SetPlayerTransform (string.Empty, Vector3.zero, Vector3.zero);
				SceneManager.LoadScene ("Scene.ReacTa.WestGlow");
			}
			if (GUILayout.Button ("RA-Citadel")) {
				MiscGameDataManager.shared ().SetPlayerTransform (string.Empty, Vector3.zero, Vector3.zero);
				SceneManager.LoadScene ("Scene.ReacTa.Citadel");
			}
			if (GUILayout.Button ("SR-District")) {
				MiscGameDataManager.shared ().SetPlayerTransform (string.Empty, Vector3.zero, Vector3.zero);
				SceneManager.LoadScene ("Scene.SubRosa.District");
			}
		}
		if (cheats [(int)cheatListType.analytics]) {
			GUILayout.Label ("Analytics");
			SOPetticleRif[] petticles = Resources.LoadAll<SOPetticleRif> ("GameAsset/PetticleList");
			foreach (SOPetticleRif petticle in petticles) {
				if (GUILayout.Button ("Bond " + petticle.objectID)) {
					FlurryAnalyticsController.shared ().LogPetticleBonding (new PetticleItem (petticle));
				}
			}
			SOItem[] items = Resources.LoadAll<SOItem> ("GameAsset/ItemList");
			foreach (SOItem item in items) {
				if (item is PotionItem && GUILayout.Button ("Craft " + item.objectID)) {
					FlurryAnalyticsController.shared ().LogPotionCrafting (item as PotionItem, 1);
				}
			}
			SOAchievement[] achievements = Resources.LoadAll<SOAchievement> ("GameAsset/AchievementList");
			foreach (SOAchievement achievement in achievements) {
				if (GUILayout.Button ("Achieve " + achievement.objectID)) {
					AchievementItem achievementItem = new AchievementItem (achievement);
					FlurryAnalyticsController.shared ().LogAchievement (achievementItem);
				}
			}
			SOQuest[] analyticQuests = Resources.LoadAll<SOQuest> ("GameAsset/QuestList");
			foreach (SOQuest quest in analyticQuests) {
				if (GUILayout.Button ("Quest " + quest.objectID)) {
					Quest completedQuest = new Quest (quest);
					FlurryAnalyticsController.shared ().LogCompletedQuest (completedQuest);
				}
			}
		}
		if (cheats [(int)cheatListType.achievement]) {
			GUILayout.Label ("ACHIEVEMENT");
			// Each button fires one achievement trigger with a fixed argument, for example 999
			// currency, 99 copies or 14 for the unique combo.
			if (GUILayout.Button ("Tap")) {
				AchievementController.TriggerTap ();
			}
			if (GUILayout.Button ("Flirt")) {
				AchievementController.TriggerFlirtBery ();
			}
			if (GUILayout.Button ("Win")) {
				AchievementController.TriggerWinConsecutive ();
			}
			if (GUILayout.Button ("Lose")) {
				AchievementController.TriggerLose ();
			}

			if (GUILayout.Button ("Kill Alcyons")) {
				AchievementController.TriggerKillAlcyons ();
			}

			if (GUILayout.Button ("Kill Evil Petticle")) {
				AchievementController.TriggerKillEvilPetticleBoss ();
			}

			if (GUILayout.Button ("Minigame Perfect")) {
				AchievementController.TriggerMinigameReward (RewardMultiplier.Perfect);
			}

			if (GUILayout.Button ("Minigame Great")) {
				AchievementController.TriggerMinigameReward (RewardMultiplier.Great);
			}

			if (GUILayout.Button ("Minigame Nice")) {
				AchievementController.TriggerMinigameReward (RewardMultiplier.Nice);
			}

			if (GUILayout.Button ("Minigame ACC")) {
				AchievementController.TriggerCraftPotion (MiniGameType.AccuracyPotion);
			}

			if (GUILayout.Button ("Minigame DMG")) {
				AchievementController.TriggerCraftPotion (MiniGameType.DamagePotion);
			}

			if (GUILayout.Button ("Minigame DEF")) {
				AchievementController.TriggerCraftPotion (MiniGameType.DefensePotion);
			}

			if (GUILayout.Button ("Minigame CURE")) {
				AchievementController.TriggerCraftPotion (MiniGameType.SpeedPotion);
			}

			if (GUILayout.Button ("Minigame HP")) {
				AchievementController.TriggerCraftPotion (MiniGameType.HPPotion);
			}

			if (GUILayout.Button ("Currency +999")) {
				AchievementController.TriggerCurrencyInTotal_Incremental (999);
			}

			if (GUILayout.Button ("Petticle 99")) {
				AchievementController.TriggerOwn99SamePetticle (99);
			}

			if (GUILayout.Button ("Bond Covabon")) {
				AchievementController.TriggerPetticleBondCollection (PetticleBondingType.Covabon);
			}
			if (GUILayout.Button ("Bond Iobon")) {
				AchievementController.TriggerPetticleBondCollection (PetticleBondingType.Iobon);
			}
			if (GUILayout.Button ("Bond Metabon")) {
				AchievementController.TriggerPetticleBondCollection (PetticleBondingType.Metabon);
			}

			if (GUILayout.Button ("Trace Apparatus")) {
				AchievementController.TriggerTraceApparatus ();
			}

			if (GUILayout.Button ("Petticle Owned")) {
				AchievementController.TriggerUniquePetticleOwned (1);
			}

			if (GUILayout.Button ("Unique Combo")) {
				AchievementController.TriggerUniqueComboPetticle (14);
			}

		}

		GUILayout.EndScrollView ();

	}

	/// <summary>
	/// Same reset-then-load steps as the warp buttons, but for any scene name.
	/// </summary>
	public void GoToScene(string scenename){
		MiscGameDataManager.shared ().SetPlayerTransform (string.Empty, Vector3.zero, Vector3.zero);
		SceneManager.LoadScene (scenename);
	}

	void AddInfos(){
		GUILayout.BeginHorizontal ();
		// No toggle is drawn for showInfoType.location, so that readout keeps its Awake value of
		// true and is always shown.
		infos [(int)showInfoType.party]			= GUILayout.Toggle (infos [(int)showInfoType.party], "Party");
		infos [(int)showInfoType.currency]		= GUILayout.Toggle (infos [(int)showInfoType.currency], "Currency");
		infos [(int)showInfoType.inventory]		= GUILayout.Toggle (infos [(int)showInfoType.inventory], "Inventory");
		infos [(int)showInfoType.petticle]		= GUILayout.Toggle (infos [(int)showInfoType.petticle], "Petticle");
		infos [(int)showInfoType.state]		= GUILayout.Toggle (infos [(int)showInfoType.state], "States");
		infos [(int)showInfoType.quest]		= GUILayout.Toggle (infos [(int)showInfoType.quest], "Quest");
		infos [(int)showInfoType.achievement]		= GUILayout.Toggle (infos [(int)showInfoType.achievement], "Achievement");
		GUILayout.EndHorizontal ();
		// Each section prints the owning singleton's ToString, and the inventory section also
		// prints its JSON form.
		scrollPos = GUILayout.BeginScrollView (scrollPos);
		if (infos [(int)showInfoType.party]) {
			GUILayout.Label (PartyManager.shared ().ToString ());
		}
		if (infos [(int)showInfoType.location]) {
			GUILayout.Label (MiscGameDataManager.shared ().ToString ());
		}
		if (infos [(int)showInfoType.currency]) {
			GUILayout.Label (CurrencyController.shared ().ToString ());
		}
		if (infos [(int)showInfoType.inventory]) {
			GUILayout.Label (InventoryController.shared ().ToString ());
			GUILayout.Label (InventoryController.shared ().ToJsonString());
		}
		if (infos [(int)showInfoType.petticle]) {
			GUILayout.Label (PetticleManager.shared().ToString());
		}
		if (infos [(int)showInfoType.state]) {
			GUILayout.Label (EventStateController.shared().ToString());
		}
		if (infos [(int)showInfoType.quest]) {
			GUILayout.Label (QuestController.shared().ToString());
		}
		if (infos [(int)showInfoType.achievement]) {
			GUILayout.Label (AchievementController.shared ().ToString ());
		}
		GUILayout.EndScrollView ();
	}

	void AddButtons(){
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("SaveToFile")) {
			// Saves a fresh snapshot to local slot 0 through the session manager; LoadFromFile
			// reads slot 0 back and only logs its timestamp.
			GameSessionManager.shared().saveOnSlot(JsonGameData.Populate(), 0);
		}
		if (GUILayout.Button ("LoadFromFile")) {
			JsonGameData obj = GameSessionManager.shared().loadOnSlot(0);
			Debug.Log (obj.date_time);
		}
		GUILayout.EndHorizontal ();
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("Save Data")) {
			GameHelper.SaveGame ();
		}
		// R resets the game data and Q loads the main menu scene directly.
		if (GUILayout.Button ("R", GUILayout.Width(30))) {
			GameHelper.ResetData ();
		}
		if (GUILayout.Button ("Q", GUILayout.Width(30))) {
			SceneManager.LoadScene ("Scene.Mainmenu");
		}
		GUILayout.EndHorizontal ();
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("Add All Items")) {
			GameHelper.GetAllItems ();
		}
		if (GUILayout.Button ("Add All PetticleRif")) {
			GameHelper.GetAllPetticleRif ();
		}
		if (GUILayout.Button ("Get any Petticle")) {
			GameHelper.GetRandomPetticleRif ();
		}
		GUILayout.EndHorizontal ();
		GUILayout.BeginHorizontal ();
		// Add All Cash and Get half full cash are separate GameHelper calls; AddCash above uses
		// the half-full one.
		if (GUILayout.Button ("Add All Cash")) {
			GameHelper.GetCash ();
		}
		if (GUILayout.Button ("Get half full cash")) {
			GameHelper.GetHalfFullCash ();
		}
		GUILayout.EndHorizontal ();
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("All State True")) {
			GameHelper.SetAllState (true);
		}
		if (GUILayout.Button ("All State False")) {
			GameHelper.SetAllState (false);
		}
		GUILayout.EndHorizontal ();
		GUILayout.BeginHorizontal ();
		// Level Up and Level Down change the level through GameHelper, whereas ExperienceUp and
		// ExperienceDown adjust experience by 100.
		if (GUILayout.Button ("Level Up")) {
			GameHelper.LevelUp ();
		}
		if (GUILayout.Button ("Level Down")) {
			GameHelper.LevelDown ();
		}
		GUILayout.EndHorizontal ();
		GUILayout.BeginHorizontal ();
		// These buttons change speed directly and leave spdUp unchanged, so the next SpeedToggle
		// call may repeat the same direction.
		if (GUILayout.Button ("Speed Up")) {
			GameHelper.MoveSpeedUp ();
		}
		if (GUILayout.Button ("Speed Down")) {
			GameHelper.MoveSpeedDown ();
		}
		GUILayout.EndHorizontal ();
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("CompleteAllQuest")) {
			GameHelper.CompleteAllQuest ();
		}
		if (GUILayout.Button ("Complete All Achievement")) {
			GameHelper.GetAllAchievement ();
		}
		GUILayout.EndHorizontal ();
		GUILayout.BeginHorizontal ();
		// Triggers object events through ObjectEventController directly, while
		// TriggerObjectSpawner goes through GameHelper.
		if (GUILayout.Button ("Object Spawn Trigger")) {
			ObjectEventController.shared().TriggerAllObject();
		}
		GUILayout.EndHorizontal ();
	}
}
