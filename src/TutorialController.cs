/*
 * Runs one-time, step-by-step tutorials in response to game events. Awake subscribes to
 * quest-popup and item events, which call TriggerTutorial. That method looks up the tutorial's
 * object, reveals the matching HUD button, gathers the child step controllers and walks them in
 * order, with each step reporting back through OnStepProceed. When the steps run out, EndTutorial
 * records the tutorial as done in EventStateController, hides its object and may chain the next
 * tutorial. isOnTutorial, activeTutorial, steps and currIndex hold the state of the single running
 * tutorial.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;
using SmartLocalization;
using TMPro;
using System.Linq;

/// <summary>
/// Pairs a tutorial type with the scene object that holds its steps.
/// </summary>
[System.Serializable]
public class TutorialCategory {
	public TutorialType type;
	public GameObject tutorialObject;
}

public class TutorialController : SingletonMonoBehaviour<TutorialController> {
	public GameObject tutorialFrameText;
	
	public delegate void TutorialControllerDelegate(GameObject sender, TutorialType activeTutorial);

	public event TutorialControllerDelegate OnTutorialStarted;
	public event TutorialControllerDelegate OnTutorialEnded;
	
	public List<TutorialCategory> tutorials;
	public List<TutorialStepController> steps;
	/// <summary>
	/// Index into steps of the step currently on screen.
	/// </summary>
	private int currIndex;
	
	private GameObject activeTutorialObject; 
	private TutorialType activeTutorial;
	public bool isOnTutorial;
	
	private Vector2 scroll;	

	#region Initializing
	// Awake this instance.
	void Awake () {
		isOnTutorial = false;
		// Undone in OnDestroy so the singleton controllers drop these handlers.
		Singleton<QuestController>.shared().OnQuestAcceptedPopupClosed += HandleOnQuestAcceptedPopupClosed;
		Singleton<InventoryController>.shared().OnItemObtained += HandleOnItemObtained;
	}

	// Raises the destroy event.
	void OnDestroy () {
		Singleton<QuestController>.shared().OnQuestAcceptedPopupClosed -= HandleOnQuestAcceptedPopupClosed;
		Singleton<InventoryController>.shared().OnItemObtained -= HandleOnItemObtained;
	}
	#endregion
	#region On HUD Dynamic Update
	// Raises the item obtained event.
	void HandleOnItemObtained(InventoryItem questItem, int amountDelta, bool isNewItem) 
	{
		// Fires on every item obtained; TriggerTutorial ignores it once the inventory tutorial is
		// recorded as done.
		TriggerTutorial(TutorialType.Tutorial_Inventory_Button);
	}
	
	// Raises the quest accepted popup closed event.
	void HandleOnQuestAcceptedPopupClosed(Quest questItem)
	{
		// Closing the popup for this one quest starts the minimap tutorial instead of the quest
		// one.
		if (questItem.SOQuest.objectID == "Quest.Campungku.Q02.1") {
			TriggerTutorial(TutorialType.Tutorial_Minimap_Button);
			return;
		} 
		TriggerTutorial(TutorialType.Tutorial_Quest_Button);
	}
	#endregion

	#region Engage Tutorial
	// Get the active tutorial
	GameObject GetActiveTutorial(TutorialType type) {
		// Returns the first matching entry's object, or null when the type is not listed.
		foreach (TutorialCategory cat in tutorials) {
			if (cat.type == type) {
				return cat.tutorialObject;
			}
		}
		return null;
	}

	// Trigger the tutorial
	// Returns 'true' if the tutorial is triggered successfully
	public bool TriggerTutorial(TutorialType type) {
		// Only one tutorial runs at a time; a request made during another is dropped, not queued.
		if (isOnTutorial) {
			return false;
		}

		// A tutorial already recorded as completed never runs again.
		if (Singleton<EventStateController>.shared().IsTutorialStateMeet(new TutorialState(type, true))) {
			return false;
		}

		activeTutorial = type;
		steps = new List<TutorialStepController>();
		activeTutorialObject = GetActiveTutorial(activeTutorial);
		// The HUD button is revealed even when no tutorial object exists.
		TriggerUIHUDHandler(activeTutorial);
		
		if (activeTutorialObject != null) {
			// initialize the children component
			foreach (Transform child in activeTutorialObject.transform) {
				// Every child starts hidden; only children with a TutorialStepController become
				// steps, in hierarchy order.
				child.gameObject.SetActive(false);
				
				TutorialStepController step = child.GetComponent<TutorialStepController>();
				if (step != null) {
					step.OnStepProceed += HandleOnStepProceed;
					steps.Add(step);
				}
			}
			
			activeTutorialObject.SetActive(true);
			StartTutorial(activeTutorial);
		} else {
			// With no object the tutorial ends at once, which still records it as done, and true
			// is returned.
			EndTutorial(activeTutorial);
		}

		return true;
	}

	// Trigger the ui HUD handler
	void TriggerUIHUDHandler(TutorialType tutorialType) {
		if (SingletonMonoBehaviour<UIHUDHandler>.shared() == null) {
			return;
		}

		// Handle the UIHUDHandler
		switch (tutorialType) {
		case TutorialType.Tutorial_Quest_Button:
			SingletonMonoBehaviour<UIHUDHandler>.shared().TriggerShowButton(HUDType.HUD_Quest);
			break;
		case TutorialType.Tutorial_PetticleFormation:
			SingletonMonoBehaviour<UIHUDHandler>.shared().TriggerShowButton(HUDType.HUD_Petticle);
			break;
		case TutorialType.Tutorial_Inventory_Button:
			SingletonMonoBehaviour<UIHUDHandler>.shared().TriggerShowButton(HUDType.HUD_Inventory);
			break;
		case TutorialType.Tutorial_Profile_Button:
			SingletonMonoBehaviour<UIHUDHandler>.shared().TriggerShowButton(HUDType.HUD_Profile);
			break;
		case TutorialType.Tutorial_Minimap_Button:
			SingletonMonoBehaviour<UIHUDHandler>.shared().TriggerShowButton(HUDType.HUD_Minimap);
			break;
		default:
			break;
		}
	}
	
	// Raises the OnTutorialStarted event
	void StartTutorial(TutorialType currentTutorial) {
		isOnTutorial = true;
		if (OnTutorialStarted != null) {
			OnTutorialStarted(this.gameObject, currentTutorial);
		}
		// With zero steps, Step(0) ends the tutorial immediately.
		Step(0);
	}
	#endregion

	#region Steps
	void Step(int idx) {
		// Make sure is not outsized
		currIndex = idx;
		// An index past the last step means the tutorial is finished.
		if (currIndex >= steps.Count) {
			EndTutorial(activeTutorial);
			return;
		} 

		// Get the current step
		// Print the text
		string text = steps[currIndex].usingSmartLocalization ? LanguageManager.Instance.GetTextValue(steps[currIndex].text.Trim()) : steps[currIndex].text.Trim();
		// A step with its own Text child shows the text there; otherwise the shared frame shows it
		// with a 1-based label, so index 0 gives "STEP 1:".
		Transform stepObj = steps[currIndex].gameObject.transform.FindChild("Text");
		
		// Print it to the step text if available then hide the tutorial frame text
		if (stepObj != null) {
			stepObj.GetComponent<TextMeshProUGUI>().text = text;
		} else {
			// Print it to the tutorial frame text
			tutorialFrameText.SetActive(true);
			tutorialFrameText.transform.FindChild("StepText").GetComponent<TextMeshProUGUI>().text = "STEP "+(currIndex+1)+":";
			tutorialFrameText.transform.FindChild("TutorialText").GetComponent<TextMeshProUGUI>().text = text;
		}

		// Initialize the children component
		steps[currIndex].Init();
	}
	#endregion;

	#region Finishing
	// Ends the tutorial
	void EndTutorial(TutorialType currentTutorial) {
		// Set active tutorial state
		Singleton<EventStateController>.shared().SetTutorialState( new TutorialState(activeTutorial, true), false );

		// isOnTutorial is cleared before the chained HandleOnTutorialEnded call, so its
		// TriggerTutorial is not rejected.
		steps = null;
		isOnTutorial = false;
		activeTutorial = TutorialType.Tutorial_None;
		
		if (activeTutorialObject != null) {
			activeTutorialObject.SetActive(false);
		}
		
		if (OnTutorialEnded != null) {
			OnTutorialEnded(this.gameObject, currentTutorial);
		}
		HandleOnTutorialEnded(currentTutorial);
	}
	
	// Raises the tutorial ended event.
	void HandleOnTutorialEnded(TutorialType currentTutorial) {
		// Finishing the minimap tutorial chains the profile tutorial.
		if (currentTutorial == TutorialType.Tutorial_Minimap_Button) {
			TriggerTutorial(TutorialType.Tutorial_Profile_Button);
		}
	}

	// Raises the step proceed event.
	void HandleOnStepProceed(GameObject sender) {
		// Text object in tutorial frame
		tutorialFrameText.SetActive(false);
		TutorialStepController step = sender.GetComponent<TutorialStepController>();
		// Each step is unsubscribed as it proceeds, then the next index is shown.
		step.OnStepProceed -= HandleOnStepProceed;
		Step(currIndex + 1);
	} 
	#endregion

	#region Public Additional
	public bool GetIsOnTutorial() {
		return isOnTutorial;
	}
	#endregion
}
