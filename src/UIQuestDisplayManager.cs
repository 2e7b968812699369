/*
 * Shows one unfinished quest's name and mission progress in a panel that slides in and out. Start
 * subscribes to QuestController events and OnDestroy unsubscribes. Update drives AutoHide, which
 * hides the panel once it has been shown longer than hideTime. CycleQuest rebuilds the unfinished
 * list and advances to the next quest in it.
 */
using System.Collections.Generic;
using System.Linq;
using Alriria.Core;
using SmartLocalization;
using TMPro;
using UnityEngine;

public class UIQuestDisplayManager : MonoBehaviour
{
	public TextMeshProUGUI textQuestName;

	public TextMeshProUGUI textQuestMissionList;

	public GameObject questButton;

	public GameObject questFullDetail;

	private List<Quest> unfinishedQuests;

	private int questIterator;

	private Quest currentlyDisplayedQuest;

	public AudioClip slideSound;

	private float hideTime;

	private float hideTimer;

	private bool isShow;

	public float defaultHideTime = 5f;

	public void AutoHide()
	{
		if (isShow)
		{
			// The timer only advances while the panel is shown.
			hideTimer += Time.deltaTime;
			if (hideTimer > hideTime)
			{
				Hide();
			}
		}
	}

	public void Hide()
	{
		// Does nothing on an inactive object.
		if (base.isActiveAndEnabled)
		{
			isShow = false;
			hideTimer = 0f;
			questButton.SetActive(true);
			questFullDetail.GetComponent<Animator>().Play("Base Layer.Hide");
		}
	}

	public void Show()
	{
		if (base.isActiveAndEnabled)
		{
			SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(slideSound, Vector3.zero);
			isShow = true;
			hideTime = defaultHideTime;
			hideTimer = 0f;
			questButton.SetActive(false);
			questFullDetail.GetComponent<Animator>().Play("Base Layer.Show");
		}
	}

	public void ShowPermanent()
	{
		Show();
		// Runs after Show because Show resets hideTime, and 999999 seconds keeps the panel open in
		// practice.
		hideTime = 999999f;
	}

	private void Update()
	{
		AutoHide();
	}

	private void Start()
	{
		Singleton<QuestController>.shared().OnQuestUpdate += UpdateQuest;
		Singleton<QuestController>.shared().OnQuestAccepted += UpdateQuest;
		Singleton<QuestController>.shared().OnQuestFinished += RefreshQuest;
		// CycleQuest increments before indexing, so with two or more quests the first one shown is
		// index 1.
		questIterator = 0;
		CycleQuest();
	}

	private void OnEnable()
	{
	}

	private void UpdateQuest(Quest quest)
	{
		Show();
		DisplayQuest(quest);
	}

	private void RefreshQuest(Quest quest)
	{
		CycleQuest();
	}

	public void CycleQuest()
	{
		hideTimer = 0f;
		unfinishedQuests = null;
		UpdateQuestList(out unfinishedQuests);
		if (unfinishedQuests.Count <= 0)
		{
			DisplayQuest(null);
			return;
		}
		// Example: with 3 quests and an iterator of 2, the next index is 0. The modulo also brings
		// an old iterator back in range after the list shrinks.
		questIterator = (questIterator + 1) % unfinishedQuests.Count;
		currentlyDisplayedQuest = unfinishedQuests[questIterator];
		DisplayQuest(currentlyDisplayedQuest);
	}

	public void UpdateQuestList(out List<Quest> unfinishedQuests)
	{
		List<Quest> allQuest = Singleton<QuestController>.shared().AllQuest;
		unfinishedQuests = allQuest.Where((Quest quest) => quest.questState != QuestStateType.Finished).Cast<Quest>().ToList();
	}

	public void DisplayQuest(Quest questToDisplay)
	{
		textQuestName.text = "No quests";
		textQuestMissionList.text = string.Empty;
		if (questToDisplay == null)
		{
			return;
		}
		textQuestName.text = questToDisplay.SOQuest.GetQuestName();
		List<QuestMission> questMission = questToDisplay.SOQuest.questMission;
		// A completed quest with a completion text key shows that text instead of its missions.
		if (questToDisplay.questState == QuestStateType.Completed && questToDisplay.SOQuest.questComplete != string.Empty)
		{
			textQuestMissionList.text = LanguageManager.Instance.GetTextValue(questToDisplay.SOQuest.questComplete);
			return;
		}
		for (int i = 0; i < questMission.Count; i++)
		{
			string textValue = LanguageManager.Instance.GetTextValue(questMission[i].missionDetail);
			int amount = questToDisplay.GetAmount(questMission[i]);
			string text = questMission[i].targetAmount.ToString();
			// Each mission adds a line such as "detail 2/5".
			textQuestMissionList.text = textQuestMissionList.text + textValue + " " + amount + "/" + text + "\n";
		}
	}

	private void OnDisable()
	{
	}

	private void OnDestroy()
	{
		Singleton<QuestController>.shared().OnQuestUpdate -= UpdateQuest;
		Singleton<QuestController>.shared().OnQuestAccepted -= UpdateQuest;
		Singleton<QuestController>.shared().OnQuestFinished -= RefreshQuest;
	}
}
