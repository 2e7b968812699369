/*
 * Extension methods on GameManager that hold values for a later read; the manager argument itself
 * is never used. Minigame rewards live in a static field. The grade, the played minigame, the
 * spawn point and the bonding petticle ID go through DataManager keys. Each getter for a
 * key-stored value deletes its key after reading, so the value can be read once and a second read
 * returns a default.
 */
using Alriria.Core.Data;
using System.Linq;

public static class GameManagerMethodExtension
{
    private const string PLAYER_MINIGAME_PLAYED_KEY = "minigamePlayed";
    private const string PLAYER_MINIGAME_GRADE_KEY = "minigameGrade";

    private const string PLAYER_SPAWN_POSITION = "PLAYER.PORTAL.POSITION";

    /// <summary>
    /// Shared by all callers and null until SetMinigameRewards runs; GetMinigame depends on it.
    /// </summary>
    private static SOPotionMaker currentMinigameRewards = null;

    public static void SetMinigameRewards(this GameManager manager, SOPotionMaker currentRewards)
    {
        currentMinigameRewards = currentRewards;
    }
    public static SOPotionMaker GetMinigameRewards(this GameManager manager)
    {
        return currentMinigameRewards;
    }

    public static SOMiniGame GetMinigame(this GameManager manager, MiniGameType gameType)
    {
        // Requires SetMinigameRewards to have run first, and returns the first minigame of the
        // requested type or null if none matches.
        return currentMinigameRewards.miniGameList.Where(x => x.miniGameType == gameType).FirstOrDefault();
    }

    public static void SetMiniGameGrade(this GameManager manager, int value)
    {
        DataManager.defaultManager.setInt(PLAYER_MINIGAME_GRADE_KEY, value);
    }

    public static int GetMiniGameGrade(this GameManager manager)
    {
        int value = DataManager.defaultManager.getInt(PLAYER_MINIGAME_GRADE_KEY);
        DataManager.defaultManager.deleteKey(PLAYER_MINIGAME_GRADE_KEY);

        return value;
    }

    public static void SetMiniGamePlayed(this GameManager manager, MiniGameType value)
    {
        DataManager.defaultManager.setObject(PLAYER_MINIGAME_PLAYED_KEY, (int)value);
    }

    public static MiniGameType GetMiniGamePlayed(this GameManager manager)
    {
        var temp = DataManager.defaultManager.getObject(PLAYER_MINIGAME_PLAYED_KEY);
        // A missing key gives (MiniGameType)-1 instead of failing on the cast.
        var value = (MiniGameType)(((temp != null) ? ((int)temp) : -1));

        DataManager.defaultManager.deleteKey(PLAYER_MINIGAME_PLAYED_KEY);

        return value;
    }

    public static void SetSpawnPosition(this GameManager manager, CheckPointListType value)
    {
        DataManager.defaultManager.setObject(PLAYER_SPAWN_POSITION, value);
    }

    public static CheckPointListType GetSpawnPosition(this GameManager manager)
    {
        var temp = DataManager.defaultManager.getObject(PLAYER_SPAWN_POSITION);
        // A missing key falls back to checkpoint value 0.
        var value = (CheckPointListType)(((temp != null) ? ((int)temp) : 0));

        DataManager.defaultManager.deleteKey(PLAYER_SPAWN_POSITION);

        return value;
    }


    private const string PLAYER_BONDING_PETTICLE_KEY = "BONDING.PETTICLE";

    public static void SetBondingPetticleID(this GameManager manager, string value)
    {
        DataManager.defaultManager.setString(PLAYER_BONDING_PETTICLE_KEY, value);
    }

    public static string GetBondingPetticleID(this GameManager manager)
    {
        var value = DataManager.defaultManager.getString(PLAYER_BONDING_PETTICLE_KEY);
        // The key is deleted after reading like the other getters, so the ID is handed over only
        // once.
        DataManager.defaultManager.deleteKey(PLAYER_BONDING_PETTICLE_KEY);

        return value;
    }
}
