/*
 * Builds the scrolling list of quests from QuestController, sorted and sized to fit, and opens a
 * detail popup when an entry is clicked. InitQuests destroys the old entries, reloads the quest
 * list and creates one QuestHandler prefab per quest, subscribing PopOutMe to each entry's
 * onClick. PopOutMe makes a separate copy of the clicked quest on the parent canvas in detail
 * mode. QuestGameObjects keeps the list order that FirstQuestGameObject and the sizing rely on.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class QuestViewer : MonoBehaviour {

	public GameObject questPrefabs;
	private List<Quest> AllQuest;
	private List<GameObject> QuestGameObjects = new List<GameObject>();

	public GameObject FirstQuestGameObject() {
		if (QuestGameObjects != null && QuestGameObjects.Count > 0) {
			return QuestGameObjects [0];
		}
		return null;
	}

	public void InitQuests () {
		ResetQuest ();
		AllQuest = QuestController.shared ().AllQuest;
		LoadQuest ();
	}

	private void ResetQuest () {
		foreach (var go in QuestGameObjects) {
			Destroy (go);
		}
		QuestGameObjects.Clear ();
        UpdateQuestContainerSize(Vector3.zero);
	}

	void UpdateQuestContainerSize (Vector3 currPosition) {
		float height = GetComponent<GridLayoutGroup> ().cellSize.y + GetComponent<GridLayoutGroup> ().spacing.y;
		// The size covers all rows but one, e.g. cell 100, spacing 10 and four quests give 110 × 3
		// = 330, from which currPosition.y is subtracted.
		height *= QuestGameObjects.Count - 1;
		GetComponent<RectTransform> ().sizeDelta = new Vector2 (GetComponent<RectTransform> ().sizeDelta.x, height - currPosition.y);
	}

    static System.Comparison<Quest> byQuestIndexDescending = delegate (Quest x, Quest y)
    {
        // The arguments are swapped so the highest questIndex sorts first.
        return y.SOQuest.questIndex.CompareTo(x.SOQuest.questIndex);
    };

    static System.Comparison<Quest> byQuestState = delegate (Quest x, Quest y)
    {
        return x.questState.CompareTo(y.questState);
    };

    void SortAllQuest()
    {
        AllQuest.Sort( byQuestIndexDescending );
        // The second sort, by questState ascending, decides the final order.
        AllQuest.Sort( byQuestState );
    }
        
	public void LoadQuest () {
        SortAllQuest();
        foreach (var quest in AllQuest) {
			var instance = createQuestPrefab ();
			// Passing false keeps the prefab's local layout values under the grid.
			instance.GetComponent<RectTransform> ().SetParent (GetComponent<RectTransform> (), false);
            instance.GetComponent<QuestHandler>().Quest = quest;
			instance.GetComponent<QuestHandler> ().InitQuest ();
			instance.GetComponent<QuestHandler> ().onClick += PopOutMe;
			QuestGameObjects.Add (instance);
		}
        UpdateQuestContainerSize(Vector3.zero);
    }

	private GameObject createQuestPrefab () {
		var instance = GameObject.Instantiate (questPrefabs);
		return instance;
	}

    void UpdateContainerPosition(QuestHandler handler)
    {
        int index = 0;
        foreach (var item in QuestGameObjects)
        {
            if (handler.gameObject == item)
            {
                var height = GetComponent<GridLayoutGroup>().cellSize.y + GetComponent<GridLayoutGroup>().spacing.y;
                // Moves the container by whole rows, e.g. index 2 with a 110 row height gives 220.
                GetComponent<RectTransform>().anchoredPosition = new Vector2(0, (index) * height);
                // Passing one row height subtracts it from the size, so four quests at 110 per row
                // give 330 − 110 = 220.
                UpdateQuestContainerSize(new Vector3(0, height, 0));
                break;
            }
            index++;
        }
    }

	public void PopOutMe (QuestHandler sender) {
		var instance = createQuestPrefab ();
		// Parented to the canvas rather than to the list, so the grid does not position the popup.
		instance.GetComponent<RectTransform> ().SetParent (GetComponentInParent<Canvas> ().GetComponent<RectTransform> (), false);
		instance.GetComponent<QuestHandler> ().Quest = sender.Quest;
		instance.GetComponent<QuestHandler> ().InitQuest ();
		instance.GetComponent<QuestHandler> ().ShowDetail ();
		var colorBlock = instance.GetComponent<Selectable> ().colors;
		colorBlock.highlightedColor = Color.white;
		// A white highlight tint leaves the popup's colors unchanged while it is selected.
		instance.GetComponent<Selectable> ().colors = colorBlock;
		var navigation = instance.GetComponent<Selectable>().navigation;
        navigation.mode = Navigation.Mode.None;
        // Navigation None stops controller input from moving focus off the popup.
        instance.GetComponent<Selectable>().navigation = navigation;

		// ShowDetail has already stored the list entry as the previous selection, so focus returns
		// there when the popup is clicked.
		if(InputManager.shared().isOnConsole) EventSystem.current.SetSelectedGameObject(instance);
    }
}
