/*
 * List entry showing a quest's localized title, checked when the quest is finished.
 */
using UnityEngine;

public class QuestItemListContentViewer : ItemListContentViewer {

	public Quest ActiveQuest{
		get;
		set;
	}

	public void SetQuest(Quest quest)
	{
		ActiveQuest = quest;
		SetTitle (SmartLocalization.LanguageManager.Instance.GetTextValue(ActiveQuest.SOQuest.objectID));

		SetIsChecked (quest.questState == QuestStateType.Finished);
	}
}
