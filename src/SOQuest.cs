/*
 * Quest data asset with category, area, issuer, missions and rewards. The quest name is localized
 * from objectID and the description from questDetail.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alriria.Core;
using SmartLocalization;

[Serializable]
public class SOQuest : BaseObject {
	public int questIndex = 0;

	public string questDetail;

	public string questComplete;

	public QuestCategoryType questCategory;

	public AreaType area;

	public SOActor issuer = null;

	public List<QuestMission> questMission;

	public int questEXP;

	public Currency questPrize;

	public List<ItemWithAmount> questReward;

	public string QuestCategoryToString() {
		// Only the main and side categories get a label. Any other category gives an empty string.
		switch(questCategory) {
		case QuestCategoryType.MainQuest:
			return "Main Quest";
		case QuestCategoryType.SideQuest:
			return "Side Quest";
		default:
			return string.Empty;
		
		}
	}

	public string GetQuestName() {
		return LanguageManager.Instance.GetTextValue(objectID);
	}

	public string GetQuestDescription() {
		return LanguageManager.Instance.GetTextValue(questDetail);
	}
}
