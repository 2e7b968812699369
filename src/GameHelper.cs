/*
 * Static helpers that act on the game's shared manager singletons. Reset, load and save pass one
 * call to each manager in a fixed order, and SaveGame also stores the current scene location when
 * a SceneController exists. Grant helpers load whole asset folders from Resources (items, quests,
 * petticles) and push each asset into the matching manager. Other helpers set stats, speed, money,
 * event states or quest states directly. GetAreaName maps the active scene name to a display name.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;
using UnityEngine.SceneManagement;
using Alriria.Visual;
using System.Linq;

public static class GameHelper 
{
	public static void ResetData()
	{
		Singleton<GameManager>.shared().Reset();
		Singleton<AchievementController>.shared().Reset();
		Singleton<InventoryController>.shared().Reset();
		Singleton<CurrencyController>.shared().Reset();
        Singleton<PartyManager>.shared().Reset();
		Singleton<PetticleManager>.shared().Reset();
		Singleton<EventStateController>.shared().Reset();
		Singleton<QuestController>.shared().Reset();
        Singleton<MiscGameDataManager>.shared().Reset();
	}

	public static void LoadData()
	{
		Singleton<GameManager>.shared().Load();
		Singleton<InventoryController>.shared().Load();
		Singleton<CurrencyController>.shared().Load();
        Singleton<PartyManager>.shared().Load();
		Singleton<PetticleManager>.shared().Load();
		Singleton<EventStateController>.shared().Load();
		Singleton<QuestController>.shared().Load();
        Singleton<MiscGameDataManager>.shared().Load();
	}

    public static void TriggerAnyAchievement()
    {
        var allAchievements = Singleton<AchievementController>.shared().AllAchievements;
        // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
        // Count-1; the chosen achievement is advanced by 1.
        Singleton<AchievementController>.shared().TriggerAchievement(allAchievements[Random.Range(0, allAchievements.Count)].achievementID, 1);
    }

    public static void GetAllAchievement()
    {
        var allAchievements = Singleton<AchievementController>.shared().AllAchievements;
        foreach(AchievementItem item in allAchievements)
        {
            // Passing the achievement's own target as the amount lets a single trigger meet that
            // target for each entry.
            Singleton<AchievementController>.shared().TriggerAchievement(item.achievementID, item.SOAchievement.achievementTarget);
        }
    }

    public static void GetAllPetticle()
    {
        SOPetticle[] allPetticle = Resources.LoadAll<SOPetticle>("GameAsset/PetticleList");
        for(int i = 0; i < allPetticle.Length; i++)
        {
            Singleton<PetticleManager>.shared().AddPetticle(allPetticle[i], false);
        }
    }

    public static void GetAllPetticleRif()
    {
        // Same folder as GetAllPetticle, but LoadAll returns only assets that are SOPetticleRif,
        // so only that subset is granted.
        SOPetticleRif[] allPetticle = Resources.LoadAll<SOPetticleRif>("GameAsset/PetticleList");
        for(int i = 0; i < allPetticle.Length; i++)
        {
            Singleton<PetticleManager>.shared().AddPetticle(allPetticle[i], false);
        }
    }

    public static void GetRandomPetticleRif()
    {
        SOPetticleRif[] allPetticle = Resources.LoadAll<SOPetticleRif>("GameAsset/PetticleList");
        Singleton<PetticleManager>.shared().AddPetticle(allPetticle.Random(), false);        
    }

	public static string GetAreaName()
	{
        // The table is rebuilt on every call; keys are lowercase so they can match the lowercased
        // scene name.
        Dictionary<string, string> sceneNameDictionary = new Dictionary<string, string>();
        sceneNameDictionary.Add("campungku","Camp Ungku");
        sceneNameDictionary.Add("citadel","Citadel Square");
        sceneNameDictionary.Add("entrance","Crescent Entrance");
        sceneNameDictionary.Add("northorb","North Orb");
        sceneNameDictionary.Add("university","Xenon's House of Theories");
        sceneNameDictionary.Add("westglow","West Glow");
        sceneNameDictionary.Add("southshine","South Shine");
        sceneNameDictionary.Add("oldmoonyard","Old Moon Yard");
        sceneNameDictionary.Add("groundlevel","Ground Level");
        sceneNameDictionary.Add("silverlinerough","Silver Line Rough");
        sceneNameDictionary.Add("pettuarytop","Pettuary Top");
        sceneNameDictionary.Add("chamber","Chambers");
        sceneNameDictionary.Add("district","District of Light");
        sceneNameDictionary.Add("tunnel","Tunnel");
		string sceneName;
		Scene scene = SceneManager.GetActiveScene();
		sceneName = scene.name;
        // Keys are matched as substrings of the lowercased scene name, and the first matching key
        // found wins: a scene named Citadel_Night becomes citadel_night, contains citadel, and
        // yields Citadel Square. If no key matches, the raw scene name is returned unchanged.
        foreach(KeyValuePair<string, string> pair in sceneNameDictionary)
        {
            if(sceneName.ToLower().Contains(pair.Key))
            {
                return pair.Value;
            }
        }

		return sceneName;
	}

	public static void SetAllState(bool stateValue)
	{
		// Every value of EventStateType gets the same flag, and state is saved once after the loop
		// rather than per entry.
		var allState = System.Enum.GetValues(typeof(EventStateType));
		foreach(EventStateType state in allState)
		{
			EventState eventState = new EventState(state, stateValue);
			Singleton<EventStateController>.shared().SetEventState(eventState);
		}
		Singleton<EventStateController>.shared().Save();
	}

	public static void SaveRoubPosition()
	{
		SingletonMonoBehaviour<SceneController>.shared().SaveCurrentLocation();
	}

	public static void SaveGame()
	{
        Singleton<QuestController>.shared().Save();

        Singleton<InventoryController>.shared().Save();
        Singleton<PartyManager>.shared().Save();
        Singleton<PetticleManager>.shared().Save();
        Singleton<EventStateController>.shared().Save();
        Singleton<AchievementController>.shared().Save();
        Singleton<CurrencyController>.shared().Save();
        // SceneController is a MonoBehaviour singleton, so the location is saved only when one is
        // present; the other managers are saved unconditionally.
        if(SingletonMonoBehaviour<SceneController>.shared() != null)
            SingletonMonoBehaviour<SceneController>.shared().SaveCurrentLocation();
        Singleton<MiscGameDataManager>.shared().Save();
        Singleton<GameManager>.shared().Save();
	}

	public static void ResetRoubPosition()
	{
        // Moves the player object to the world origin without saving; SaveRoubPosition or SaveGame
        // must run afterwards for the new position to be stored.
        SingletonMonoBehaviour<SceneController>.shared().RoubPlayerObject.gameObject.transform.position = Vector3.zero;
	}

    public static void ExpGain(int exp)
    {
        Singleton<PartyManager>.shared().AddExperience(exp);
    }

    public static void LevelUp()
    {
        var playerStats = Singleton<PartyManager>.shared().GetRoubStatistic();
        // Changes the Level field directly by one; experience is left as it is, unlike ExpGain.
        playerStats.Level += 1;
    }

    public static void LevelDown()
    {
        var playerStats = Singleton<PartyManager>.shared().GetRoubStatistic();
        playerStats.Level -= 1;
    }

    public static void MoveSpeedUp()
    {
        // Sets a fixed walk speed of 15; MoveSpeedDown sets 5.
        SingletonMonoBehaviour<SceneController>.shared().RoubPlayerObject.GetComponent<MovementController>().walkSpeed = 15;
    }

    public static void MoveSpeedDown()
    {
        SingletonMonoBehaviour<SceneController>.shared().RoubPlayerObject.GetComponent<MovementController>().walkSpeed = 5;
    }

    public static void CompleteAllQuest()
    {
        // Adds every quest asset first, so quests not yet held are also in AllQuest when they are
        // marked Finished.
        GetAllQuest();
        List<Quest> quests = Singleton<QuestController>.shared().AllQuest;
        foreach(Quest q in quests)
        {
            q.questState = QuestStateType.Finished;
        }

    }

    public static void GetAllItems()
    {
        SOItem[] allItem = Resources.LoadAll<SOItem>("GameAsset/ItemList");
        for(int i=0;i<allItem.Length;i++)
        {
            // Each item asset is added in an amount of 50, and quests are refreshed once after all
            // items are in.
            int amount = 50;
            Singleton<InventoryController>.shared().AddItem(allItem[i], amount);
        }

        Singleton<QuestController>.shared().Refresh();
    }

    public static void GetCash()
    {
        Singleton<CurrencyController>.shared().AddMoney(999, 999, 999);
    }

    public static void GetHalfFullCash()
    {
        Singleton<CurrencyController>.shared().AddMoney(new Currency(249999));
    }

    public static void GetAllQuest()
    {
        SOQuest[] allQuest = Resources.LoadAll<SOQuest>("GameAsset/QuestList");
        for(int i=0;i<allQuest.Length;i++)
        {
            Singleton<QuestController>.shared().AddQuest(allQuest[i]);
        }
    }

    public static void EditAllPathBlocker(bool state)
    {
        SingletonMonoBehaviour<PathBlockerController>.shared().EditAllPathBlocker(state);
    }

    public static SOPetticle LoadSOPetticle(string petticleID)
    {
        // The resource path is built from the ID, so petticleID must be the asset name inside
        // PetticleList; Resources.Load returns null when nothing is found there.
        return Resources.Load<SOPetticle>("GameAsset/PetticleList/" + petticleID);
    }

    public static void TriggerObjectEvent()
    {
        SingletonMonoBehaviour<ObjectEventController>.shared().TriggerAllObject();
    }
    
}
