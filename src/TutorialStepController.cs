/*
 * One step of a tutorial. Init shows the step and wires its TutorialHole button, and a click
 * raises OnStepProceed and hides the step. If the step lists message targets, the click first
 * sends each named method to a scene object, passing the step's own object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

[System.Serializable]
public class SendMessageWrapper {
    public GameObject target;
    public string methodName;

    public SendMessageWrapper(GameObject target, string methodname) { this.target = target; methodName = methodname; } 
}

public class TutorialStepController : MonoBehaviour{

	public string text;
	public List<SendMessageWrapper> parameters;
	public delegate void TutorialStepControllerDelegate(GameObject sender);
	public event TutorialStepControllerDelegate OnStepProceed;
	
	// Stepping button
	protected GameObject holeButton {
		get {
			// Looks up a direct child named TutorialHole and returns null when it is absent.
			Transform stepButton = this.transform.FindChild ("TutorialHole");
			if (stepButton != null) {
				return stepButton.gameObject;
			} else {
				return null;
			}
		}
	}
	
	// Add this to the listener with the click event
	public virtual void Init () {
		this.gameObject.SetActive(true);

		// Remove existing delegate
		holeButton.GetComponentInChildren<Button>().onClick.RemoveAllListeners();

		// Check if has to communicate with other script
		if (parameters.Count > 0) {
			// Add new delegate
			holeButton.GetComponentInChildren<Button>().onClick.AddListener(CallFunc);
		} else {
			// Add new delegate
			holeButton.GetComponentInChildren<Button>().onClick.AddListener(NextStep);

            if (holeButton.GetComponent<Button>() == null)
                holeButton.AddComponent<Button>();
			holeButton.GetComponent<Button>().onClick.AddListener(NextStep);
		}
	}

	[HideInInspector]
	public bool usingSmartLocalization = true;

	// Call target script
	protected void CallFunc () {
		foreach (var item in parameters) {
			if (item.target == null)
				continue;
			// Matches by name among loaded objects of the target's type; targets with no match are
			// skipped.
			GameObject go = UnityEngine.Object.FindObjectsOfType(item.target.GetType()).Where(x => x.name.Equals(item.target.name)).FirstOrDefault() as GameObject;			
			if (go != null)
				go.SendMessage(item.methodName, this.gameObject);
		}
		
		// Go to next tutorial
		NextStep();
	}
	
	// Go to next tutorial
	protected void NextStep() {
		if (OnStepProceed != null) {
			OnStepProceed(this.gameObject);
		}

		this.gameObject.SetActive(false);
	}
}
