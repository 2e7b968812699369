/*
 * Holds the local save store: one JsonGameData per slot number plus a master token, all kept in a
 * DataManager file named from a path plus ".dat". Construction opens "local.dat". loadSlotPath
 * clears slots 0 to 2 in the current file before switching to another file. Every write saves the
 * file at once.
 */
using UnityEngine;
using Alriria.Core.Data;
using Alriria.Core;

public class GameSessionManager : Singleton<GameSessionManager>
{
    private const string LOCAL_GAME_KEY = "LOCAL_GAME_KEY_ON_SLOT_";
    private const string LOCAL_MASTER_TOKEN_KEY = "LOCAL_MASTER_TOKEN_KEY";

    private DataManager localGameData;

    public int activeSlot;


    static string user_token;

    public GameSessionManager() : base()
    {

        localGameData = DataManager.create();
        loadSlots("local");
    }

    public void loadSlotPath(string path)
    {
        // The clear runs against the file already open, before the path changes, so the old file
        // loses its three slots.
        clearSlots();
        loadSlots(path);
    }

    public void loadSlots(string path)
    {
        localGameData.setDefaultPath(path + ".dat");
        localGameData.load();
        // Switching files always returns to slot 0.
        this.activeSlot = 0;
    }

    public void clearSlots()
    {
        

        this.deleteOnSlot(0);
        this.deleteOnSlot(1);
        this.deleteOnSlot(2);

    }

    public void Reset()
    {
        this.localGameData.reset();
        this.localGameData.save();
    }

    public override string ToString()
    {
        string str = "---Session---\n"; 
        str += "activeSlot : " + this.activeSlot.ToString() + "\n";

        return str;
    }

    public void removeToken()
    {
        this.masterToken = string.Empty;
    }

    public bool hasToken()
    {
        return !string.IsNullOrEmpty(masterToken);
    }


    /// <summary>
    /// The getter reads the store on every access and logs whether a token exists. The setter also
    /// copies the value into the static user_token.
    /// </summary>
    public string masterToken
    {
        get
        {
            string token = this.localGameData.getString(LOCAL_MASTER_TOKEN_KEY);
            Debug.Log(token != null && token != string.Empty ? "token exists" : "token not exists");
            return token;
        }

        set
        {
            user_token = value;
            this.localGameData.setString(LOCAL_MASTER_TOKEN_KEY, value);
            this.localGameData.save();
        }
    }


    public void saveOnActiveSlot(JsonGameData jsonGameData)
    {
        saveOnSlot(jsonGameData, this.activeSlot);
    }

    public void saveOnSlot(JsonGameData jsonGameData, int slot)
    {
        // Slot keys are built by appending the number, so slot 2 is stored under
        // LOCAL_GAME_KEY_ON_SLOT_2.
        this.localGameData.setObject(LOCAL_GAME_KEY + slot, jsonGameData);
        this.localGameData.save();
    }

    public JsonGameData loadOnSlot()
    {
        return loadOnSlot(this.activeSlot);
    }

    public JsonGameData loadOnSlot(int slot)
    {
        // The as cast yields null when the stored object is not a JsonGameData.
        return this.localGameData.getObject(LOCAL_GAME_KEY + slot) as JsonGameData;
    }

    public void deleteOnSlot(int slot)
    {
        this.localGameData.deleteKey(LOCAL_GAME_KEY + slot);
        this.localGameData.save();
    }

    public bool hasSavedGame()
    {
        // Only slot 0 is checked, whatever activeSlot holds, and a save counts only when it has a
        // player scene.
        JsonGameData game = this.loadOnSlot(0);
        if (game != null && game.player_position.scene != null)
        {
            return true;
        }

        return false;
    }

    //combine first 5 and last 5 characters to generate unique-id
    public string uniqueID()
    {
        if (!string.IsNullOrEmpty(masterToken))
        {
            // For the token "abcdefghijkl" this gives "abcde" plus "hijkl". The token needs at
            // least five characters, or Substring throws.
            return masterToken.Substring(0, 5) + masterToken.Substring(masterToken.Length - 5, 5);
        }

        // Without a token, the fixed ID "online" is returned.
        return "online";
    }

}
