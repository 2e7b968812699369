/*
 * Decides whether a skill fires on each call, either by a plain percentage or by a quota of
 * numerator successes per window of denominator calls. The two counters carry the window position
 * and its success count between calls, and Reset clears both.
 */
using UnityEngine;

[System.Serializable]
public class BattleOccurenceCalculation {

	int occurenceCounter;
	int occurenceHappen;

	public SOSkill soSkill;

	public BattleOccurenceCalculation(SOSkill pSoSkill){
		if (pSoSkill == null) {
			return;
		}
		occurenceCounter = 0;
		occurenceHappen = 0;
		soSkill = pSoSkill;
	}

	public void Reset(){
		occurenceCounter = 0;
		occurenceHappen = 0;
	}

	public bool DoSkill(){
		if (soSkill == null) {
			return false;
		}
		if (soSkill.skillTriggerChances == null) {
			return false;
		}
		if (soSkill.skillTriggerChances == string.Empty) {
			return false;
		}
		if (soSkill.skillTriggerType == SkillTriggerType.Percentage) {
			// For example, "0.25" becomes 25, and 25 of the 100 possible rolls pass.
			return Random.Range(0, 100) < float.Parse (soSkill.skillTriggerChances, System.Globalization.CultureInfo.InvariantCulture) * 100f;
		}

		int numerator = soSkill.GetOccurenceValue ();
		int denominator = soSkill.GetOccurenceMaxValue ();

		// With 2 of 5, if calls 0 to 2 fail, call 3 gives 3+2-0=5 and is forced, and call 4 gives
		// 4+2-1=5 and is forced, so the window yields exactly two; a denominator of zero throws
		// here.
		int inCounter = occurenceCounter % denominator;


		if (inCounter == 0) {
			occurenceHappen = 0;
		}

		if (occurenceHappen >= numerator) {
			occurenceCounter++;
			return false;
		}

		if (inCounter + numerator - occurenceHappen >= denominator) {
			occurenceCounter++;
			occurenceHappen++;
			return true;
		}

		bool isSuccess = Random.Range (0, 100) < ((float)numerator / (float)denominator) * 100f;
		if (isSuccess) {
			occurenceHappen++;
		}
		occurenceCounter++;
		return isSuccess;
	}
}
