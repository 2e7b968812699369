/*
 * On Awake it resets game data and loads cash, petticles, quests and items through GameHelper. It
 * also shows or hides every listed menu and toggles the HUD panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuControl : MonoBehaviour {

	public List<GameObject> menu;
	public GameObject menuHUDPanel;

	void Awake (){
		GameHelper.ResetData();
		GameHelper.GetCash();
		GameHelper.GetAllPetticle();
		GameHelper.GetAllQuest();
        GameHelper.GetAllItems();
	}

	public void SetActiveAllMenu (bool active) {
		foreach (GameObject g in menu){
			g.SetActive(active);
		}
	}

	public void ToogleMenuPanel () {
		menuHUDPanel.SetActive(!menuHUDPanel.activeSelf);
	}
}
