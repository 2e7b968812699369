using System.Collections;
using System.Collections.Generic;
using Alriria.Core;
using Alriria.Core.Data;

/// <summary>
/// Holds the stored copy of every controller's tables. The controllers take them on Load and hand
/// them back on Save. Save writes the whole game to the active local slot of GameSessionManager, and
/// a new GameManager loads that slot back, so a saved game survives a restart. Settings and scene
/// hand-over values live in UtilitiesData, a file of their own.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    private const string UTILITIES_DATA_PATH = "utilities.dat";
    private const string AUDIO_VOLUME_KEY = "AUDIO_VOLUME";

    public static PlatformType platformType = PlatformType.PC;

    public static bool isOnline
    {
        get { return GameSessionManager.shared().hasToken(); }
    }

    public Hashtable GameInventory { get; set; }
    public Hashtable GameParty { get; set; }
    public Hashtable GameQuest { get; set; }
    public Hashtable GameAchievement { get; set; }
    public Hashtable GameEventGameState { get; set; }
    public Hashtable GameHUDState { get; set; }
    public Hashtable GameTutorialState { get; set; }
    public List<PetticleItem> GamePlayerPetticles { get; set; }
    public List<PetticleItem> GamePlayerEquippedPetticles { get; set; }
    public List<string> GamePlayerComboPetticles { get; set; }
    public GameDataModel GamePlayerMiscGameData { get; set; }
    public Currency GameCurrency { get; set; }

    public DataManager UtilitiesData { get; private set; }

    public GameManager() : base()
    {
        UtilitiesData = DataManager.create();
        UtilitiesData.setDefaultPath(UTILITIES_DATA_PATH);
        UtilitiesData.load();
        Load();
    }

    public float GameAudioVolume
    {
        get { return UtilitiesData.getObject(AUDIO_VOLUME_KEY) == null ? 1f : UtilitiesData.getFloat(AUDIO_VOLUME_KEY); }
        set { UtilitiesData.setFloat(AUDIO_VOLUME_KEY, value); }
    }

    public void SaveUtilitiesData()
    {
        UtilitiesData.save();
    }

    public string getPlatformType()
    {
        return ((int)platformType).ToString();
    }

    /// <summary>
    /// Clears every table for a new game and removes the active slot's save, so the old game cannot
    /// be continued.
    /// </summary>
    public void Reset()
    {
        GameInventory = null;
        GameParty = null;
        GameQuest = null;
        GameAchievement = null;
        GameEventGameState = null;
        GameHUDState = null;
        GameTutorialState = null;
        GamePlayerPetticles = null;
        GamePlayerEquippedPetticles = null;
        GamePlayerComboPetticles = null;
        GamePlayerMiscGameData = null;
        GameCurrency = null;
        GameSessionManager.shared().deleteOnSlot(GameSessionManager.shared().activeSlot);
    }

    /// <summary>
    /// Imports the active slot into every controller, which hand their tables back here.
    /// </summary>
    public void Load()
    {
        JsonGameData data = GameSessionManager.shared().loadOnSlot(GameSessionManager.shared().activeSlot);
        if (data != null)
        {
            data.ImportToDatabase();
        }
    }

    /// <summary>
    /// Writes the game to the active local slot and, while a token is held, to the same slot on the
    /// server.
    /// </summary>
    public void Save()
    {
        JsonGameData data = JsonGameData.Populate();
        GameSessionManager.shared().saveOnActiveSlot(data);
        if (isOnline)
        {
            new SaveGameApiClient().Save(platformType, data.ExportToJsonString(), GameSessionManager.shared().activeSlot);
        }
    }

    /// <summary>
    /// Writes the current achievements into the saved game without saving the rest of it.
    /// </summary>
    public void SaveAchievementData()
    {
        JsonGameData data = GameSessionManager.shared().loadOnSlot(GameSessionManager.shared().activeSlot);
        if (data == null)
        {
            Save();
            return;
        }
        data.achievements = JsonGameData.Populate().achievements;
        GameSessionManager.shared().saveOnActiveSlot(data);
    }
}
