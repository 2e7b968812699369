/*
 * Provides a number stepper bounded by minStepValue and maxStepValue. Clicking or holding the up
 * and down buttons changes StepValue by one. The setter clamps the value, updates the label and
 * raises OnValueChanged, and the step events follow with the clamped value.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberStepperHandler : MonoBehaviour
{
	#region Events
	public delegate void NumberStepperDelegate(NumberStepperHandler sender, int value);
	public event NumberStepperDelegate OnStepUp;
	public event NumberStepperDelegate OnStepDown;
	public event NumberStepperDelegate OnValueChanged;
	#endregion

	public GameObject stepUpObject;
	public GameObject stepDownObject;
	public GameObject stepValueObject;

	private int stepValue;
	public int minStepValue = 1;
	public int maxStepValue = 99;

	#region Property
	public int StepValue {
		get {
			return stepValue;
		}
		set{
			stepValue = value;
			// Clamping after assignment holds the value at its bound; for example, at max 99 a
			// step up stays 99 and still raises the events.
			stepValue = Mathf.Clamp(stepValue, minStepValue, maxStepValue);
			stepValueObject.GetComponent<Text> ().text = stepValue.ToString();

			if(OnValueChanged != null)
			{
				OnValueChanged(this, stepValue);
			}
		}
	}
	#endregion

	/// <summary>
	/// Starts at minStepValue through the field, so the label is not written and no event is
	/// raised.
	/// </summary>
	void Awake()
	{
		this.stepValue = minStepValue;
		stepUpObject.GetComponent<Button> ().onClick.AddListener (OnStepUpClicked);
		stepDownObject.GetComponent<Button> ().onClick.AddListener (OnStepDownClicked);
		stepUpObject.GetComponent<TapAndHoldComponent>().OnHold += HandleUpOnHold;
		stepDownObject.GetComponent<TapAndHoldComponent>().OnHold += HandleDownOnHold;
	}
	private void HandleUpOnHold(GameObject sender)
	{
		OnStepUpClicked ();
	}
	private void HandleDownOnHold(GameObject sender)
	{
		OnStepDownClicked ();
	}

	/// <summary>
	/// Clamps the stored field directly, without updating the label or raising OnValueChanged; for
	/// example, a value of 7 with max 5 becomes 5.
	/// </summary>
	public void SetNumberStepperThreshold(int min, int max)
	{
		this.minStepValue = min;
		this.maxStepValue = max;
		this.stepValue = Mathf.Clamp (this.stepValue, this.minStepValue, this.maxStepValue);
	}

	private void OnStepUpClicked()
	{
		// The event gets the value after clamping, so it is raised even when the value did not
		// change.
		this.StepValue++;

		if (OnStepUp != null) {
			OnStepUp(this, this.StepValue);
		}
	}
	private void OnStepDownClicked()
	{
		this.StepValue--;

		if (OnStepDown != null) {
			OnStepDown(this, this.StepValue);
		}
	}
}
