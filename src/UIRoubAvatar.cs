/*
 * Shows the party's player creature stats on an avatar: Start fetches the model from PartyManager
 * once and writes the level text, while Update redraws the HP text and bar every frame, so only HP
 * tracks later changes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIRoubAvatar : MonoBehaviour 
{
	public Image hpBar;

	public Image roubPic;
	public TextMeshProUGUI roubLevel;
	
	public TextMeshProUGUI textRoubHP;

	PlayerCreatureModel roubPCM; // private

	void Start()
	{
		if (hpBar == null)
		{
			Debug.LogWarning("WARNING : " + name + "'s hpBar is missing. Please assign it through inspector window");
		}
		
		if (roubPic == null)
		{
			Debug.LogWarning("WARNING : " + name + "'s roubPic is missing. Please assign it through inspector window");
		}

		roubPCM = PartyManager.shared().GetRoubStatistic();
		roubLevel.text = roubPCM.Level.ToString();

	} // Start

	void Update()
	{
		int hp = roubPCM.Hp;
		int maxHp = roubPCM.MaxHp;
		float percentage = roubPCM.GetHPPercentage();

		// For example, 35 of 50 HP shows as "35/50".
		textRoubHP.text = hp.ToString() + "/" + maxHp.ToString();
		hpBar.fillAmount = (1.0f * percentage);

	} // end Update

}
