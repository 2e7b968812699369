/*
 * Keeps the player's last scene, position and rotation, mirrored into
 * GameManager.GamePlayerMiscGameData. SetPlayerTransform saves immediately. It also keeps the
 * current menu window and potion maker in memory; these are not part of the JSON. In JSON the
 * position sits under player_position, and a position with an empty scene is held as null.
 */
using Alriria.Core;
using UnityEngine;

public class MiscGameDataManager : Singleton<MiscGameDataManager>, IJsonify
{
    private GameDataModel playerTransform;

    private GameMenuDataModel savedMenuWindow;

    /// <summary>
    /// Reset only reloads the position, so savedMenuWindow is created here and is never cleared by
    /// Reset.
    /// </summary>
    public MiscGameDataManager()
    {
        Reset();
        savedMenuWindow = new GameMenuDataModel();
    }

    public void Reset()
    {
        Load();
    }

    public void Load()
    {
        playerTransform = GameManager.shared().GamePlayerMiscGameData;
    }

    public void Save()
    {
        GameManager.shared().GamePlayerMiscGameData = playerTransform;
    }

    public void SetPlayerTransform(string currentSceneName, Vector3 transform, Vector3 eulerAngle)
    {
        playerTransform = new GameDataModel();
        playerTransform.scene = currentSceneName;
        playerTransform.x = transform.x;
        playerTransform.y = transform.y;
        playerTransform.z = transform.z;
        playerTransform.rotx = eulerAngle.x;
        playerTransform.roty = eulerAngle.y;
        playerTransform.rotz = eulerAngle.z;
        Save();
    }

    public GameDataModel GetPlayerTransform()
    {
        return playerTransform;
    }

    /// <summary>
    /// Calling with no arguments clears the saved menu window back to None and null.
    /// </summary>
    public void SetCurrentMenuWindow(UIMenuWindowType menuWindow = UIMenuWindowType.None, SOPotionMaker potionMakerData = null)
    {
        savedMenuWindow.menuWindow = menuWindow;
        savedMenuWindow.potionMaker = potionMakerData;
    }

    public GameMenuDataModel GetCurrentMenuWindow()
    {
        return savedMenuWindow;
    }

    public override string ToString()
    {
        var s = "---PLAYER LAST POSITION---\n";
        s += playerTransform != null ? playerTransform.ToString() : "---";
        s += "\n";
        return s;
    }

    #region Json

    public string ToJsonString()
    {
        // A missing position is written as an empty GameDataModel with an empty scene. Importing
        // that turns it back into null, so null survives a round trip.
        var data = playerTransform ?? new GameDataModel();
        return JsonConverter.ToJsonString("player_position", data);
    }

    public void FromJsonToData(string json)
    {
        var data = JsonUtility.FromJson<MiscGameDataJsonConverter>(json);
        playerTransform = data.player_position;
        if (playerTransform.isEmpty())
        {
            playerTransform = null;
        }
    }

    public void ImportData(GameDataModel player_position)
    {
        playerTransform = player_position;
        if (playerTransform.isEmpty())
        {
            playerTransform = null;
        }
    }

    #endregion
}
