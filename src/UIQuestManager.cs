/*
 * Drives the quest menu. On enable it picks the area tab from the active scene name, fills a grid
 * with one button per quest of that area, and shows a detail panel for the selected quest. Each
 * tab change goes through ViewTab, which records it in a history list; the Android back button
 * walks that list backwards before closing the menu. Quest buttons call back into ShowQuestInfo
 * and DeactivateAllGoldFrame through the tap handlers wired in PopulateQuests. Reward icons load
 * in coroutines, so relisting or a new selection stops all coroutines before the old entries are
 * destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using Alriria.Core;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIQuestManager : BaseUIMenuManager, IUIManager {

	public Transform transQuestPanel;
	public TextMeshProUGUI textAreaName;
	public ToggleGroup itemTabToggleGroup;
	AreaType lastSelectedArea;
	/// <summary>
	/// Tab treated as current; ViewTab ignores an on toggle equal to it, so a tab is recorded only
	/// when it actually changes.
	/// </summary>
	Toggle currActiveTab;

	public GameObject questCentralPanelGO;
	public GameObject questRightPanelGO;
	/// <summary>
	/// One indicator per listed quest button, in list order; DeactivateAllGoldFrame resets them all
	/// before a tap highlights one.
	/// </summary>
	UIQuestProgressIndicator[] cachedUIProgressIndicator;

	public RectTransform rectTransPanelContent;
	public Image questGiverPic;
	public TextMeshProUGUI textQuestFrom;
	public TextMeshProUGUI textQuestGiverName;

	public TextMeshProUGUI textQuestName;
	public TextMeshProUGUI textQuestDesc;
    public TextMeshProUGUI textReward;

	public Transform transRewardList;

	public GameObject tutorialFrame;

	/// <summary>
	/// Quests of the listed area; TutorialButtonOnClick shows the first one.
	/// </summary>
	List<Quest> questAreaList;

	/// <summary>
	/// Tabs visited since the menu opened, oldest first; AndroidBackOnClick pops entries from the
	/// end.
	/// </summary>
	List<Toggle> historyTab = new List<Toggle>();

	/// <summary>
	/// Matches the lower-cased scene name against the three areas in order; a scene matching none,
	/// for example one named "Town", falls back to Campungku.
	/// </summary>
	AreaType GetArea()
	{
		if(SceneManager.GetActiveScene().name.ToLower().Contains("campungku"))
			return AreaType.Campungku;
		else if(SceneManager.GetActiveScene().name.ToLower().Contains("reacta"))
			return AreaType.Reacta;
		else if(SceneManager.GetActiveScene().name.ToLower().Contains("subrosa"))
			return AreaType.Subrosa;		

		return AreaType.Campungku;
	}
	
	/// <summary>
	/// Finds the tab by its fixed child name under the toggle group; any other area keeps the Camp
	/// Ungku name.
	/// </summary>
	Toggle GetAreaToogle(AreaType area)
	{
		string tabName = "Tab CampUngku";
		switch(area)
		{
			case AreaType.Campungku: tabName = "Tab CampUngku"; break;
			case AreaType.Reacta: tabName = "Tab Reacta"; break;
			case AreaType.Subrosa: tabName = "Tab SubRosa"; break;
		}
		return itemTabToggleGroup.transform.FindChild(tabName).GetComponent<Toggle>();
	}

	/// <summary>
	/// Plays the open sound, resets the tab history, switches to the current scene's tab, lists its
	/// quests, pauses mob patrols while open, and may start the quest tooltip tutorial.
	/// </summary>
	void OnEnable()
	{
		AudioClip audioClip = Resources.Load<AudioClip>("SFX/UI/SE66_UI_Menu&Popup_Opened");
		if(AudioController.shared() != null)
			AudioController.shared().PlayClipAtPoint(audioClip, Vector3.zero);	
		
		// Cleared so CheckAllTabs picks the first tab found, which becomes the base entry of the
		// history.
		currActiveTab = null;
		CheckAllTabs();
		historyTab.Clear();
		historyTab.Add(currActiveTab);
		lastSelectedArea = GetArea();
		// Made interactable before being turned on, so the scene's tab can be selected whatever
		// state CheckAllTabs left it in.
		GetAreaToogle(lastSelectedArea).interactable = true;
		GetAreaToogle(lastSelectedArea).isOn = true;
		// ViewTab records the scene's tab only if it differs from the first tab; ViewQuests then
		// lists the scene's area in either case.
		ViewTab();
		ViewQuests(lastSelectedArea);
		if(SingletonMonoBehaviour<MobsManager>.shared())
			SingletonMonoBehaviour<MobsManager>.shared().PauseAllPatrol();

		// The tooltip tutorial runs only while its state is not met; the state is set before
		// TutorialButtonOnClick starts it.
		if(!Singleton<EventStateController>.shared().IsTutorialStateMeet(new TutorialState(TutorialType.Tutorial_ToolTip_Quest, true)))
		{
			Singleton<EventStateController>.shared().SetTutorialState(new TutorialState(TutorialType.Tutorial_ToolTip_Quest, true), false);
			TutorialButtonOnClick();
		}
		if(UIGeneralManager.shared() != null)
			UIGeneralManager.shared().activeWindow = this;
	}
	
	/// <summary>
	/// Lets every quest tab check its area, and takes the first tab in hierarchy order as current
	/// when none is set.
	/// </summary>
	void CheckAllTabs()
	{
		QuestTabHandler[] tabs = itemTabToggleGroup.GetComponentsInChildren<QuestTabHandler>();
		foreach(QuestTabHandler tab in tabs)
		{			
			tab.CheckArea();
			if(currActiveTab == null)
				currActiveTab = tab.gameObject.GetComponent<Toggle>();
		}
	}

	/// <summary>
	/// Returns early when no toggle is on or the on toggle is already current; otherwise it adds
	/// one history entry. The area comes from the toggle's object name, so a tab with any other
	/// name is recorded but lists nothing.
	/// </summary>
	public void ViewTab()
	{
		Toggle activeToggle = itemTabToggleGroup.ActiveToggles().FirstOrDefault();
		
		if(currActiveTab == activeToggle)
			return;

        if(activeToggle == null)
			return;
		
		historyTab.Add(activeToggle);
		currActiveTab = activeToggle;
		
		AudioClip audioClip = Resources.Load<AudioClip>("SFX/UI/SE68_UI_Menu_ChangeTab03");
        AudioController.shared().PlayClipAtPoint(audioClip, Vector3.zero);

		if(currActiveTab.name == "Tab CampUngku")
		{
			ViewQuests(AreaType.Campungku);
			textAreaName.text = "Camp Ungku";
		}
		if(currActiveTab.name == "Tab Reacta")
		{
			ViewQuests(AreaType.Reacta);
			textAreaName.text = "Reac Ta";
		}
		if(currActiveTab.name == "Tab SubRosa")
		{
			ViewQuests(AreaType.Subrosa);
			textAreaName.text = "Sub Rosa";
		}
	}

	/// <summary>
	/// Stops reward loads, removes old buttons, blanks the detail panel, filters all quests by
	/// area, scrolls to the top and builds new buttons.
	/// </summary>
	public void ViewQuests(AreaType areaType)
	{
		questAreaList = null;
		questAreaList = new List<Quest>();

		// save current selected item tab
		lastSelectedArea = areaType;

		StopAllCoroutines();
		DepopulateQuestList();

		ShowQuestInfo(null);

		List<Quest> allQuests = Singleton<QuestController>.shared().AllQuest;
		List<Quest> qAreas = allQuests.Where(quest => quest.SOQuest.area == areaType).ToList();
		questAreaList = qAreas;

		cachedUIProgressIndicator = null;

		transQuestPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		this.PopulateQuests<UIQuestTapHandler>(qAreas, out cachedUIProgressIndicator);
	}

	/// <summary>
	/// Reverses OnEnable: resumes patrols, removes quest buttons, stops loading coroutines and
	/// triggers the movement tutorial.
	/// </summary>
	public void OnDisable()
	{
        if(SingletonMonoBehaviour<MobsManager>.shared())
			SingletonMonoBehaviour<MobsManager>.shared().ContinueAllPatrol();

		DepopulateQuestList();
		StopAllCoroutines();

		if(SingletonMonoBehaviour<TutorialController>.shared() != null)
			SingletonMonoBehaviour<TutorialController>.shared().TriggerTutorial(TutorialType.Tutorial_Move);
	}
	
	/// <summary>
	/// Instantiates one button per quest, wires its handler to this manager and quest, and sets its
	/// icon and progress. T must be a component on the prefab that implements IUITouchHandler; the
	/// same handler also receives the quest as a UIQuestTapHandler. The out parameter shadows the
	/// field, which ViewQuests passes in.
	/// </summary>
	SOQuest[] PopulateQuests<T>(List<Quest> allQuests, out UIQuestProgressIndicator[] cachedUIProgressIndicator) where T : MonoBehaviour
	{
		RectTransform rectTrans = transQuestPanel.GetComponent<RectTransform>();
		GridLayoutGroup gridLayoutGroup = transQuestPanel.GetComponent<GridLayoutGroup>();

		Rect rect = rectTrans.rect; 
		// Height is (cell height + spacing) times rows of three. For example, 200 + 20 with 7
		// quests gives 220 * 3 = 660, which the 820 floor raises to 820.
		int cellHeight = (int)(gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y); 
		int newHeight = cellHeight * Mathf.CeilToInt(allQuests.Count / 3f);
		
		int MAX_HEIGHT = 820;
		rectTrans.sizeDelta = new Vector2(rect.width, Mathf.Max(newHeight, MAX_HEIGHT));
		rectTrans.anchoredPosition = Vector2.zero;

		SOQuest[] SOQuestList = new SOQuest[allQuests.Count];
		cachedUIProgressIndicator = new UIQuestProgressIndicator[allQuests.Count];
		for(int i = 0; i < allQuests.Count; i++)
		{
			GameObject prefab = Instantiate(Resources.Load("Prefabs/UI/Quest/QuestButton"))as GameObject;
			// Names run Quest00, Quest01 and so on by index.
			prefab.name = "Quest" + i.ToString("D2");
			prefab.transform.SetParent(transQuestPanel);

			RectTransform rect_item = prefab.GetComponent<RectTransform>();
			// Position and scale are reset after parenting so the grid lays the button out at unit
			// scale.
			rect_item.anchoredPosition = Vector3.zero;
			rect_item.localScale = Vector3.one;
			SOQuestList[i] = allQuests[i].SOQuest;

			IUITouchHandler uiTouchQuestHandler = prefab.GetComponent<T>() as IUITouchHandler;
			uiTouchQuestHandler.SetSO(allQuests[i].SOQuest);
			uiTouchQuestHandler.SetUIManager(this);
			(uiTouchQuestHandler as UIQuestTapHandler).SetQuest(allQuests[i]);

			UIQuestProgressIndicator uiQuestProgressIndicator = prefab.GetComponent<UIQuestProgressIndicator>();
			uiQuestProgressIndicator.SetQuestIcon(SOQuestList[i].area);
			uiQuestProgressIndicator.SetQuestProgress(allQuests[i].GetQuestMissionProgress(), allQuests[i].questState);
			cachedUIProgressIndicator[i] = uiQuestProgressIndicator;

			TextMeshProUGUI QuestNameText = prefab.transform.FindChild("Text Quest Name").GetComponent<TextMeshProUGUI>();
			QuestNameText.text = allQuests[i].SOQuest.GetQuestName();
		}
		return SOQuestList;
	}

	/// <summary>
	/// Unity performs each Destroy at the end of the frame, not immediately.
	/// </summary>
	void DepopulateQuestList()
	{
		for(int i = transQuestPanel.childCount - 1; i >= 0; i--)
			Destroy(transQuestPanel.GetChild(i).gameObject);
	}
	
	/// <summary>
	/// Blanks the panel and reward list, and stops there when the quest is null. Otherwise it fills
	/// the giver, name and description, adds a progress line per mission and an entry per reward,
	/// then stacks the blocks and sizes the scroll content.
	/// </summary>
	public void ShowQuestInfo(Quest selectedQuest)
	{
		// Stops sprite loads for the previous quest before its reward entries are destroyed.
		StopAllCoroutines();

		questGiverPic.sprite = null;
		questGiverPic.color = Vector4.zero;

        textQuestFrom.text = string.Empty;
		textQuestGiverName.text = string.Empty;

		textQuestName.text = string.Empty;
		textQuestDesc.text = string.Empty;

		textReward.text = string.Empty;

		// destroy
		for(int i = transRewardList.childCount - 1; i >= 0; i--)
			Destroy(transRewardList.GetChild(i).gameObject);
		
		if(selectedQuest == null)
			return;

		SOActor issuer = selectedQuest.SOQuest.issuer;
		questGiverPic.sprite = issuer.actorAvatar;
		questGiverPic.color = Vector4.one;

        textQuestFrom.text = "Quest from:";
		textQuestGiverName.text = issuer.GetActorName();

		textQuestName.text = selectedQuest.SOQuest.GetQuestName();

		textQuestDesc.text = selectedQuest.SOQuest.GetQuestDescription();
		textQuestDesc.text += "\n\n";

		List<QuestMission> questMissions = selectedQuest.SOQuest.questMission;
		for(int i = 0; i < questMissions.Count; i++)
		{
			string missionDetail = LanguageManager.Instance.GetTextValue(questMissions[i].missionDetail);
			int curAmount = selectedQuest.GetAmount(questMissions[i]);
			string targetAmount = questMissions[i].targetAmount.ToString();
			// For example, a mission with 2 of 5 done appends "detail (2/5)".
			textQuestDesc.text += missionDetail + " (" + curAmount.ToString() + "/" + targetAmount + ")\n";
		}
        textQuestDesc.ForceMeshUpdate();
        textReward.text = "Reward:";
		
		List<ItemWithAmount> rewardItems = selectedQuest.SOQuest.questReward;
		for(int i = 0; i < rewardItems.Count; i++)
		{
			SOItem soItem = rewardItems[i].item;
			
			GameObject prefab = Instantiate(Resources.Load("Prefabs/UI/Quest/RewardItem")) as GameObject;
			prefab.transform.SetParent(transRewardList);
			prefab.transform.localScale = Vector3.one;

			Transform item = prefab.transform.FindChild("Item");
			Image imgBG = item.FindChild("Background").GetComponent<Image>();
			Image imgFrame = item.FindChild("Frame").GetComponent<Image>();
			Image imgItemPic = item.FindChild("ItemPic").GetComponent<Image>();
			// Layers stay transparent until a sprite arrives; a null sprite leaves that layer
			// hidden.
			imgBG.color = Vector4.zero;
			imgFrame.color = Vector4.zero;
			imgItemPic.color = Vector4.zero;
			
			StartCoroutine(soItem.LoadAsyncItemBG((Sprite bgSprite) =>
			{
				if(bgSprite)
				{
					imgBG.sprite = bgSprite;
					imgBG.color = Vector4.one;
				}
			}));
			
			StartCoroutine(soItem.LoadAsyncItemFrame((Sprite frameSprite) =>
			{
				if(frameSprite)
				{
					imgFrame.sprite = frameSprite;
					imgFrame.color = Vector4.one;
				}
			}));
			
			StartCoroutine(soItem.LoadAsyncItemSpriteFull((Sprite itemSprite) =>
			{
				if(itemSprite)
				{
					imgItemPic.sprite = itemSprite;
					imgItemPic.color = Vector4.one;
				}
			}));
			
			prefab.transform.FindChild("ItemName").GetComponent<TextMeshProUGUI>().text = soItem.GetItemName();	
		}
		
		textQuestName.ForceMeshUpdate();
		// ForceMeshUpdate makes the preferred sizes match the new text; the description sits 10
		// units below the name at x 31, and the rewards 10 below the description.
		textQuestDesc.rectTransform.anchoredPosition = new Vector2(31, textQuestName.rectTransform.anchoredPosition.y - textQuestName.GetPreferredValues().y - 10);
		
		RectTransform textRewardRectTrans = textReward.transform.parent.GetComponent<RectTransform>();
		textRewardRectTrans.anchoredPosition = textQuestDesc.rectTransform.anchoredPosition - new Vector2(0, textQuestDesc.GetPreferredValues().y + 10);
		
		// For example, a 300-high description with 2 rewards gives 403 + 300 + 260 = 963, which
		// the 972 floor raises to 972.
		float calcHeight = 403 + textQuestDesc.GetPreferredValues().y + (130 * rewardItems.Count);
        float newHeight = Mathf.Max(972, calcHeight);
		rectTransPanelContent.sizeDelta = new Vector2(rectTransPanelContent.sizeDelta.x, newHeight);
		rectTransPanelContent.anchoredPosition = Vector2.zero;
	}

	public void DeactivateAllGoldFrame()
	{
		for(int i = 0; i < cachedUIProgressIndicator.Length; i++)
			cachedUIProgressIndicator[i].SetButtonActive(false);
	}

	/// <summary>
	/// Deactivating the parent also runs this component's OnDisable.
	/// </summary>
	public void ExitQuest()
	{
		// audio
		AudioClip audioClip = Resources.Load<AudioClip>("SFX/UI/SE67_UI_Menu&Popup_Close");
		if(AudioController.shared() != null)
			AudioController.shared().PlayClipAtPoint(audioClip, Vector3.zero);

		// uimanager clean up
		transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Fills the panel with the first listed quest, if any, before the tutorial starts.
	/// </summary>
	public void TutorialButtonOnClick()
	{
		if(questAreaList.Count > 0)
			ShowQuestInfo(questAreaList[0]);
		
		tutorialFrame.GetComponent<TutorialMenuController>().StartTutorial();
	}

    /// <summary>
    /// Returns true when the menu closes. A forced close exits, and a running tutorial ends instead
    /// of closing. Otherwise the last tab is dropped, the one before it is turned on, and that
    /// entry is dropped too: [A, B] becomes empty with A on, and ViewTab adds A back when it
    /// records that change. With one entry or none, back exits.
    /// </summary>
    public override bool AndroidBackOnClick(bool forceClose = false)
    {
        base.AndroidBackOnClick(forceClose);

        if(forceClose)
        {
            ExitQuest();
            return true;
        }

        if(tutorialFrame.GetComponent<TutorialMenuController>().IsOnTutorial())
        {
            tutorialFrame.GetComponent<TutorialMenuController>().EndTutorial();
            return false;
        }

		if(historyTab.Count > 1)
		{
			historyTab.RemoveAt(historyTab.Count - 1);
			historyTab[historyTab.Count - 1].isOn = true;
			historyTab.RemoveAt(historyTab.Count - 1);
			return false;
		}
		
		ExitQuest();
		return true;
    }
}
