/*
 * Keeps an HP bar filled from the party's player creature model, fetched once in Start and read
 * again every frame.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIRoubAvatarSimple : MonoBehaviour 
{
	public Image hpBar;
	public Image roubPic;

	PlayerCreatureModel roubPCM; // private

	void Start()
	{
		roubPCM = PartyManager.shared().GetRoubStatistic();

	} // Start

	void Update()
	{
		float percentage = roubPCM.GetHPPercentage();
		hpBar.fillAmount = (1.0f * percentage);

	} // end Update

}
