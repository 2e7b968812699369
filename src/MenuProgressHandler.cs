/*
 * Shows quests and achievements under two tabs. Tab 0 shows the quest panel and fills the shared
 * list from QuestController, and tab 1 shows the achievement panel and fills it from
 * AchievementController. After each rebuild, the first entry is selected. Selecting an entry
 * pushes its quest or achievement into the detail panel of the current tab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Alriria.Core;

public class MenuProgressHandler : BaseMenuHandler
{
	public GameObject achievementPrefab;
	public GameObject questPanel;
	public GameObject achievementPanel;
	public GameObject tabController;

	/// <summary>
	/// The last tab opened; HandleOnClick reads it to know which viewer component the clicked entry
	/// carries.
	/// </summary>
	private int currentTabIdx;
	void Start()
	{
		infoObject = null;

		tabController.GetComponent<TabController> ().OnTabClicked += OnTabClicked;
		// Opens the tab stored in currentTabIdx, which is 0 unless set earlier.
		tabController.GetComponent<TabController> ().ToogleTab (currentTabIdx);
	}
	/// <summary>
	/// An index other than 0 or 1 leaves items empty, so the list is cleared and stays empty.
	/// </summary>
	private void OnTabClicked(int idx)
	{
		GameObject[] items = new GameObject[]{ };
		currentTabIdx = idx;

		switch (currentTabIdx) {
		case 0:
			questPanel.SetActive (true);
			achievementPanel.SetActive (false);
			items = LoadQuestItems (QuestController.shared().AllQuest);
			break;
		case 1:
			questPanel.SetActive (false);
			achievementPanel.SetActive (true);
			items = LoadAchievementItems (AchievementController.shared().AllAchievements);
			break;
		}
		container.GetComponent<ItemListContainerViewer>().ClearContent();
		container.GetComponent<ItemListContainerViewer>().AddContent(items);
		container.GetComponent<ItemListContainerViewer>().UpdateContainerSize();
		// Runs after the new entries are added, so the selection lands on one of them.
		container.GetComponent<ItemListContainerViewer>().SelectFirstItem();
	}

	/// <summary>
	/// Achievement entries are built from achievementPrefab, which carries a different viewer from
	/// the quest entries.
	/// </summary>
	private GameObject[] LoadAchievementItems(List<AchievementItem> itemlist)
	{
		List<GameObject> objs = new List<GameObject> ();

		foreach (AchievementItem q in itemlist)
		{
			GameObject obj = CreateContentObjectWithButtonHandler(achievementPrefab);
			obj.GetComponent<AchievementItemListContentViewer>().SetAchievement(q);
			objs.Add(obj);
		}
		return objs.ToArray();
	}

	/// <summary>
	/// Quest entries are built from the base contentPrefab.
	/// </summary>
	private GameObject[] LoadQuestItems(List<Quest> itemlist)
	{
		List<GameObject> objs = new List<GameObject> ();

		foreach (Quest q in itemlist)
		{
			GameObject obj = CreateContentObjectWithButtonHandler(contentPrefab);
			obj.GetComponent<QuestItemListContentViewer>().SetQuest(q);
			objs.Add(obj);
		}
		return objs.ToArray();
	}

	/// <summary>
	/// This menu does nothing on hold or on content-button events.
	/// </summary>
	protected override void HandleOnHold (GameObject sender) {}
	protected override void HandleOnContentButtonClick (GameObject sender, ItemButtonType buttonType) {}
	/// <summary>
	/// Deselection is ignored. A selection is routed by currentTabIdx, so the entry must carry the
	/// viewer type of the tab that built it.
	/// </summary>
	protected override void HandleOnClick(GameObject sender, bool isSelected)
	{
		if (isSelected) {
			switch (currentTabIdx) {
			case 0:
				Quest q = sender.GetComponent<QuestItemListContentViewer>().ActiveQuest;
				questPanel.GetComponent<QuestPanelViewer>().SetQuest(q);
				break;
			case 1:
				AchievementItem a = sender.GetComponent<AchievementItemListContentViewer>().ActiveAchievement;
				achievementPanel.GetComponent<AchievementContentPanelViewer>().SetAchievement(a);
				break;
			}
		}
	}
}
