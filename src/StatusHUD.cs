/*
 * Drives a battle object's health and time sliders. Awake finds the "HealthBar" and "TimeBar"
 * children, so they must exist, and initialStatus needs them in place. Each unpaused frame fills
 * the time slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusHUD : MonoBehaviour {
	
	
	public GameObject healthBar;
	public GameObject timeBar;
	public Slider healthSlider;
	public Slider timeSlider;
	
	public bool debugMode;
	
	public float currentHealth;
	public float currentTime;
	public float timeSpeed;
	
	// Use this for initialization
	void Awake () {
		healthBar = transform.FindChild("HealthBar").gameObject;
		timeBar   = transform.FindChild("TimeBar").gameObject;
		
		healthSlider = healthBar.GetComponent<Slider>();
		timeSlider   = timeBar.GetComponent<Slider>();
		
	}
	
	public BattleObject battleObjectDelegate;
	
	
	void Start () {
		// Taken from a parent in Start; Update reads its pause state every frame.
		battleObjectDelegate = gameObject.GetComponentInParent<BattleObject>();
	}
	
	void Update () {
		if(battleObjectDelegate.getIsPause() ) return;
		// Returns true once the time slider is full; the result is not acted on here.
		if(updateTime()){
			
		}		
	}

	/// <summary>
	/// Sets the sliders along with currentHealth and currentTime.
	/// </summary>
	public void initialStatus(float maxHealth, float currHealth, float maxTime, float currTime){
		healthSlider.maxValue = maxHealth;
		setHealthValue(currHealth);
		
		timeSlider.maxValue  = maxTime;
		setTimeValue(currTime);
	}
	
	
	public bool updateTime(){
		
		// The bar fills by timeSpeed per second and stops adding once it reaches the slider's
		// maximum.
		if(currentTime < timeSlider.maxValue){
			currentTime += timeSpeed * Time.deltaTime;
			timeSlider.value = currentTime;
		}
		
		if(currentTime >= timeSlider.maxValue) {
			return true;
		}		
		
		return false;
	}
	
	public void setHealthValue(float newValue){
		currentHealth = newValue;
		healthBar.GetComponent<Slider>().value = currentHealth;
	}
	
	public void modHealthvalue(float modvalue){
		// Clamped to the slider range: with a maximum of 100, 90 plus 20 gives 100, and 10 minus
		// 30 gives the minimum.
		setHealthValue( Mathf.Clamp( currentHealth + modvalue, healthSlider.minValue, healthSlider.maxValue));
	}
	
	public void setTimeValue(float newValue){
		currentTime = newValue;
		timeSlider.value = currentTime;
	}
	
	
	
	public float getMaxHealth(){
		return healthSlider.maxValue;
	}
	
}
