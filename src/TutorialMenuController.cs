/*
 * Shows its child objects one at a time as tutorial pages. Clicking the visible page advances to
 * the next, and after the last page nothing is active, so IsOnTutorial turns false.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorialMenuController : MonoBehaviour {

	List<GameObject> tutorialWindows;
	GameObject activeTutorialWindow;
	int currIndex;
	
	private void Init() {
		tutorialWindows = new List<GameObject>();
		foreach (Transform child in transform) {
			if (child.gameObject.GetComponent<Button>() == null)
				child.gameObject.AddComponent<Button>();
			// Clearing listeners first keeps repeated StartTutorial calls from stacking NextStep.
			child.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
			child.gameObject.GetComponent<Button>().onClick.AddListener(NextStep);
			tutorialWindows.Add(child.gameObject);
		}
	}
	
	public void StartTutorial() {
		Init();
		activeTutorialWindow = null;
		
		Step(0);
	}
	
	private void Step(int index) {
		currIndex = index;
		// Hides the previous page before showing the next.
		if (activeTutorialWindow != null) {
			activeTutorialWindow.SetActive(false);
			activeTutorialWindow = null;
		}

		// An index past the end leaves no page shown.
		if(currIndex < tutorialWindows.Count) {
			activeTutorialWindow = tutorialWindows[index];
			activeTutorialWindow.SetActive(true);
		}
	}
	
	public void EndTutorial() {
		if (activeTutorialWindow != null) {
			activeTutorialWindow.SetActive(false);
		}
		activeTutorialWindow = null;
	}
	
	public bool IsOnTutorial() {
		return activeTutorialWindow != null;
	}
	
	void NextStep() {
		Step(currIndex + 1);
	}
}
