/*
 * Picks one chemistry fact at random on Awake.
 */
using UnityEngine;
using TMPro;
using SmartLocalization;

public class ChemistyFacts : MonoBehaviour
{
	public int total;
	public GameObject chemistryFacts;
	
    void Awake()
    {
		// Integer Random.Range excludes total, and "D2" pads to two digits, so 7 gives key
		// Facts.Chem07.
		string key = "Facts.Chem" + Random.Range(0, total).ToString("D2") ;
		chemistryFacts.GetComponent<TextMeshProUGUI> ().text = LanguageManager.Instance.GetTextValue (key);
    }

}
