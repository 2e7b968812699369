/*
 * Saves the game when a Player-tagged collider that is not in battle enters this trigger, then
 * shows a new or reused AutoSavePopup on the main canvas. After a save, isSaveReady stays false
 * until saveDelay seconds have built up in Update.
 */
using UnityEngine;
using Alriria.Core;

public class SavePointTrigger : MonoBehaviour
{
	private float saveTimer;
	private GameObject panel;
	private bool isSaveReady = true;
	private float saveDelay = 5;
	
	void Start ()
	{
		// Forces the collider into trigger mode so that OnTriggerEnter fires.
		gameObject.GetComponent<Collider>().isTrigger = true;
	}
	
	void Update ()
	{
		saveTimer+=Time.deltaTime;
		if (saveTimer >= saveDelay && !isSaveReady)
		{
			isSaveReady = true;
		}
	}
	
	public void TriggerState ()
	{
		if (isSaveReady)
		{
			string message = "Game saved...";
			// The offline message changes only the popup text; SaveGame still runs.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				message = "No internet connection. The game will not be saved online.";
			}
			
			GameHelper.SaveGame();
			
			// Returning here skips the cooldown reset, so the next entry saves again at once.
			if (SingletonMonoBehaviour<PrefabLibrary>.shared().prefabSavePopup == null)
			{
				return;
			}
			
			panel = GameObject.Find("AutoSavePopup");
			
			if (panel == null)
			{
				panel = Instantiate(SingletonMonoBehaviour<PrefabLibrary>.shared().prefabSavePopup, Vector3.zero, Quaternion.identity) as GameObject;
				panel.GetComponent<RectTransform>().SetParent(GameObject.FindGameObjectWithTag("MainCanvas").transform, false);
				panel.name = "AutoSavePopup";
			}
			
			panel.GetComponent<AutoPopup>().SetText(message);
			panel.GetComponent<AutoPopup>().Show();
			isSaveReady = false;
			saveTimer = 0;
		}
	}
	
	public void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player" && !col.gameObject.GetComponent<MoonBeingController>().isOnBattle)
		{
			TriggerState();
		}
	}
}
