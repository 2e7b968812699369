/*
 * Displays one quest entry, filling its issuer, localized name with state, detail text, rewards
 * and requirements from the assigned Quest. The same component serves as a list entry, whose click
 * raises onClick, and as a detail popup after ShowDetail. Clicking the popup destroys it and, on
 * console, returns focus to the selection saved when it opened. FixedUpdate raises onHighlight
 * once each time the entry becomes selected.
 */
using UnityEngine;
using Alriria.Core;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SmartLocalization;

public class QuestHandler : MonoBehaviour {

	public delegate void ClickDelegate(QuestHandler sender);
	public event ClickDelegate onClick;
	public event ClickDelegate onHighlight;

	private Quest quest;

	public Image IssuerImage;
	public Text QuestName;
	public Text QuestDetail;

	public RewardViewer rewardsViewer;
	public RequirementViewer requirementViewer;

	public GameObject detailGameObject;
	private bool isDetailShown = false;
	private GameObject previousSelection;
    private bool isOnHighlighted = false;

	public void ShowDetail() {
		detailGameObject.gameObject.SetActive (true);
		isDetailShown = true;
		// Saved so that closing the popup can hand focus back; it is whatever was selected when
		// ShowDetail ran.
		previousSelection = EventSystem.current.currentSelectedGameObject;
	}

    public void OnButtonClick()
    {
        // A spatial blend of 0 plays the click as flat 2D sound, whatever the object's position.
        GetComponent<AudioSource>().spatialBlend = 0;
        GetComponent<AudioSource>().Play();
		if (isDetailShown) {
			Destroy (gameObject);
            if(InputManager.shared().isOnConsole) EventSystem.current.SetSelectedGameObject(previousSelection);
        } else {
			if(onClick != null) onClick(this);
		}
    }

	public Quest Quest {
		get{ return quest;}
		set{ quest = value; }
	}

	public void InitQuest() {
		if (quest == null)
			return;

		IssuerImage.sprite = quest.SOQuest.issuer.actorAvatar;
        // The name line is the localized quest ID, a line break, then the quest's state text.
        QuestName.text = SmartLocalization.LanguageManager.Instance.GetTextValue(quest.questID) + "\n" + quest.GetQuestState();
		QuestDetail.text = SmartLocalization.LanguageManager.Instance.GetTextValue(quest.SOQuest.questDetail);

		InitRewards ();
		InitRequirement ();
	}

	void FixedUpdate () {
        if (EventSystem.current.currentSelectedGameObject == gameObject)
        {
            // The flag makes this fire only on the frame the selection arrives; it resets once the
            // entry loses selection.
            if(!isOnHighlighted)
            {
                isOnHighlighted = true;
                if (onHighlight != null) onHighlight(this);
            }
        }
        else
            isOnHighlighted = false;
	}

	void InitRewards () {
		rewardsViewer.SetQuestExp (quest.SOQuest.questEXP);
		rewardsViewer.SetQuestPrize (quest.SOQuest.questPrize);
		rewardsViewer.SetQuestRewards (quest.SOQuest.questReward);
	}

	void InitRequirement () {
		requirementViewer.Quest = quest;
		requirementViewer.SetRequirementMission (quest.SOQuest.questMission);
	}

    public void test()
    {
    }
}
