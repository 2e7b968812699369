/*
 * Handles a tap on a quest button. It keeps the quest and manager set by
 * UIQuestManager.PopulateQuests, and on a tap clears every button's highlight, highlights its own
 * and shows its quest's details.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIQuestTapHandler : MonoBehaviour, IUITouchHandler {

	public SOQuest soQuest;
	public UIQuestManager questMgr;
	public Quest quest;

	// Use this for initialization
	void Start () {

	}

	public void SetSO(BaseObject pSOItem)
	{
		soQuest = pSOItem as SOQuest;
	}

	public BaseObject GetSO()
	{
		return soQuest;
	}

	public void SetUIManager(IUIManager uiManager)
	{
		questMgr = uiManager as UIQuestManager;
	}

	public IUIManager GetUIManager()
	{
		return questMgr;
	}

	public void SetQuest(Quest quest)
	{
        this.quest = quest;
	}

	public void RespondToClick()
	{
		questMgr.DeactivateAllGoldFrame();
		GetComponent<UIQuestProgressIndicator>().SetButtonActive(true);
        questMgr.ShowQuestInfo(quest);
	}
}
