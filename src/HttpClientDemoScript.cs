/*
 * Scene script that wires UI actions to test requests against the save-game API and reports the
 * outcomes. Each public action clears resultTextBox, builds a Hashtable of form fields and posts
 * it through the shared HttpClient. Start attaches OnRequestCompleted and OnRequestError to that
 * shared client's events, so replies arrive in one place and are told apart by URL. Errors are
 * written to resultTextBox. Successes are parsed into response types and only logged, and the
 * login reply also installs the auth token.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HttpClientDemoScript : MonoBehaviour
{
    /// <summary>
    /// Each path is both the URI that gets posted and the substring OnRequestCompleted tests for,
    /// so editing one changes which branch handles its reply.
    /// </summary>
    const string loginURI = "api/masteruser/trial_login/";
    const string createSaveURI = "api/gamesave/create_new_save/";
    const string saveURI = "api/gamesave/perform_save/";
    const string getSlotsURI = "api/gamesave/get_save_slots/";
    const string loadURI = "api/gamesave/load_save/";
    const string completeURI = "api/gamesave/mark_as_completed/";
    const string deleteURI = "api/gamesave/delete_save/";
    const string backupURI = "api/gamesave/load_success_backup_save/";

    public string username;
    public string school;

    public Text resultTextBox;

    // Use this for initialization
    void Start()
    {
        HttpClient.shared().OnRequestCompleted += OnRequestCompleted;
        HttpClient.shared().OnRequestError += OnRequestError;
    }

    /// <summary>
    /// Posts fixed id values to completeURI. No branch in OnRequestCompleted tests for that path,
    /// so only an error reply shows up, in resultTextBox.
    /// </summary>
    public void UpdateDetail()
    {
        resultTextBox.text = string.Empty;
        Hashtable fields = new Hashtable();

        fields.Add("apple_id", "abc");
        fields.Add("filament_id", "def");
        fields.Add("googleplay_id", "123");
        fields.Add("gamecenter_id", "456");

        HttpClient.shared().Post(completeURI, fields);
    }

    public void Load()
    {
        resultTextBox.text = string.Empty;
        Hashtable fields = new Hashtable();

        fields.Add("game", "1");
        fields.Add("slot", "0");

        HttpClient.shared().Post(loadURI, fields);
    }

    public void Save()
    {
        resultTextBox.text = string.Empty;
        Hashtable fields = new Hashtable();

        fields.Add("platform", "1");
        fields.Add("game", "1");
        fields.Add("json_data", "{\"nama\":\"sayour\"}");

        HttpClient.shared().Post(saveURI, fields);
    }

    public void Register()
    {
        resultTextBox.text = string.Empty;
        Hashtable fields = new Hashtable();

        fields.Add("username", username);
        fields.Add("school", school);

        HttpClient.shared().Post(createSaveURI, fields);
    }

    public void Login()
    {
        resultTextBox.text = string.Empty;
        Hashtable fields = new Hashtable();

        fields.Add("username", username);
        fields.Add("school", school);

        HttpClient.shared().Post(loginURI, fields);
    }


    void OnRequestError(string url, string response)
    {
        resultTextBox.text = "ERROR: " + url + " " + response;
    }

    void OnRequestCompleted(string url, string response)
    {
        // Replies are matched by substring in this order and the first match wins. A reply whose
        // URL contains none of the four paths is ignored.
        if (url.Contains(createSaveURI))
        {
            RegisterJsonResponse result = JsonUtility.FromJson<RegisterJsonResponse>(response);
            Debug.Log(result.ToString());
        }
        else if (url.Contains(loginURI))
        {
            LoginJsonResponse result = JsonUtility.FromJson<LoginJsonResponse>(response);
            HttpClient.shared().setToken(result.auth_token);
            Debug.Log(result.ToString());
        }
        else if (url.Contains(saveURI))
        {
            SaveGameJsonResponse result = JsonUtility.FromJson<SaveGameJsonResponse>(response);
            Debug.Log(result.ToString());
        }
        else if (url.Contains(loadURI))
        {
            LoadGameJsonResponse result = JsonUtility.FromJson<LoadGameJsonResponse>(response);
            Debug.Log(result.data);
        }
    }
}
