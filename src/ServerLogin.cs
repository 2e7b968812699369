/*
 * Runs a login panel. login sends the text of the two input fields through a LoginApiClient, whose
 * success and failure events Start subscribes to, and locks the CanvasGroup while it waits.
 * Failure unlocks the panel and shows the first server error. Success waits one second, then
 * fetches cloud save slots, which are compared with an existing local save, copied into local slot
 * 0, or skipped before the panel hides. Disabling the panel asks the MainMenuManager to check
 * online or local saves, depending on whether the session holds a token.
 */
using System.Collections;
using UnityEngine;
using Alriria.Core;

public class ServerLogin : MonoBehaviour
{
	public MainMenuManager manager;
	public GameObject TextInput_username;
	public GameObject TextInput_password;
	public GameObject GO_ErrorMessage;
	public GameObject GO_SuccessMessage;

	public AudioClip successAudioClip;
	public AudioClip failedAudioClip;

	public SaveGameCompare saveGameCompareGO;

	LoginApiClient loginApi;
	private CanvasGroup canvas;

	// Use this for initialization
	void Start ()
	{
		canvas = this.GetComponent<CanvasGroup>();
		loginApi = new LoginApiClient();
		loginApi.onLoginSuccess += LoginApi_onLoginSuccess;
		loginApi.onLoginFailed += LoginApi_onLoginFailed;
	}

	public void login ()
	{
		hideMessage ();
		string username = TextInput_username.GetComponent<TMPro.TMP_InputField> ().text;
		string password = TextInput_password.GetComponent<TMPro.TMP_InputField> ().text;

		loginApi.Login (username, password);
		// Locks the panel against a second request; only the failure handler or hideWindow unlocks
		// it again.
		canvas.interactable = false;
	}

	void LoginApi_onLoginFailed (LoginApiClient sender, LoginJsonResponse user)
	{
		canvas.interactable = true;
		GO_SuccessMessage.SetActive (false);
		GO_ErrorMessage.SetActive (true);

		GO_ErrorMessage.GetComponent<TMPro.TextMeshProUGUI> ().text = user.error.non_field_errors [0];

		AudioSource.PlayClipAtPoint (failedAudioClip, Camera.main.transform.position);
	}

	void LoginApi_onLoginSuccess (LoginApiClient sender, LoginJsonResponse user)
	{
		GO_SuccessMessage.SetActive (true);
		GO_ErrorMessage.SetActive (false);

		StartCoroutine (showButtonPanel ());

		AudioSource.PlayClipAtPoint (successAudioClip, Camera.main.transform.position);
	}

	IEnumerator showButtonPanel ()
	{
		// The one-second wait leaves the success message visible before the save check starts.
		yield return new WaitForSeconds (1.0f);
		checkSaveGame ();
	}

	public void hideWindow ()
	{
		gameObject.SetActive (false);
		canvas.interactable = true;
	}

	public void Destroy ()
	{
		loginApi.onLoginFailed -= LoginApi_onLoginFailed;
		loginApi.onLoginSuccess -= LoginApi_onLoginSuccess;
	}

	public void OnDisable ()
	{
		// Runs on each disable, including those caused by hideWindow after the save check; without
		// a manager it does nothing.
		if (manager == null)
		{
			return;
		}

		if (GameSessionManager.shared().hasToken ())
		{
			manager.checkOnlineSavedGame ();
		}
		else
		{
			manager.checkLocalSavedGame ();
		}
	}

	public void OnEnable ()
	{
		TextInput_username.GetComponent<TMPro.TMP_InputField> ().text = string.Empty;
		TextInput_password.GetComponent<TMPro.TMP_InputField> ().text = string.Empty;
		hideMessage ();
	}

	private void hideMessage ()
	{
		GO_SuccessMessage.SetActive (false);
		GO_ErrorMessage.SetActive (false);
	}

	private void checkSaveGame ()
	{
		GameSlotApiClient client = new GameSlotApiClient();
		client.GetSlots(
			// on load success
			(GameSlotsJsonResponse response) => {
				if (response.data.Length > 0)
				{
					//retrieve cloud save information
					JsonGameData onlineJsonGameData = null;
					// Only the json_data of the last slot in the response is kept once the loop
					// ends.
					foreach (SlotJsonResponse slotRespon in response.data)
					{
						int slot = slotRespon.slot;
						onlineJsonGameData = slotRespon.json_data;
					}

					// With a local save present, the compare panel receives both timestamps, the
					// local one read from slot 0, and this window stays open.
					if (GameSessionManager.shared().hasSavedGame())
					{ // compare timestamp
						saveGameCompareGO.gameObject.SetActive(true);
						saveGameCompareGO.setOnlineSaveTimestamp(onlineJsonGameData, onlineJsonGameData.date_time);
						saveGameCompareGO.setLocalSaveTimestamp(GameSessionManager.shared().loadOnSlot(0).date_time);
					}
					else
					{ // update local save with cloud save
						// put data on setting prefab
						onlineJsonGameData.ImportToDatabase();
						GameSessionManager.shared().saveOnSlot(onlineJsonGameData, 0);
						hideWindow();
					}
				}
				else
				{
					if (manager != null)
					{
						manager.checkOnlineSavedGame();
					}
					hideWindow();
				}
			},
			// on load game failed
			() => {
					if (manager != null)
					{
						manager.checkOnlineSavedGame();
					}
					hideWindow();
				},
			null
		);
	}
}
