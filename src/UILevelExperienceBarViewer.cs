/*
 * Animates an experience bar. SetValue shows the starting level and progress, then one coroutine
 * counts the gained amount up over one second. After a half-second pause, a second coroutine moves
 * the bar over one second and rolls into the next level each time the bar's maximum is reached.
 * The slider's maxValue doubles as state: -1 from GetTNL marks the level cap, where the bar is
 * shown full with a maximum label. ExpBarOnLevelUp fires for each level gained, and
 * ExpBarOnCompleted fires at the end with whether any level was gained.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using Alriria.Core;

public class UILevelExperienceBarViewer : MonoBehaviour
{
    public delegate void ExpBarViewerDelegate(GameObject sender, bool isLevelUp);
    public event ExpBarViewerDelegate ExpBarOnLevelUp;
    public event ExpBarViewerDelegate ExpBarOnCompleted;

    public GameObject levelText;
    public GameObject filler;
    public GameObject addedExpText;
    public GameObject currentExpText;

    bool isLevelUp;

    private int _level;
    /// <summary>
    /// Clamped to the party statistic's MaxLevel on every set, so the label never shows a level
    /// above the cap.
    /// </summary>
    private int Level
    {
        get { return _level; }
        set
        {
            _level = value;
            _level = Mathf.Min(_level, Singleton<PartyManager>.shared().GetRoubStatistic().MaxLevel);
            levelText.GetComponent<TextMeshProUGUI>().text = "Lv.\n<size=40><b>" + _level.ToString() + "</b></size>";
        }
    }

    /// <summary>
    /// Returns the experience needed to leave the given level, read from index level - 1 of the
    /// hero's table (level 1 uses entry 0), or -1 at or above MaxLevel.
    /// </summary>
    private int GetTNL(int level)
    {
        if (level < Singleton<PartyManager>.shared().GetRoubStatistic().MaxLevel)
        {
            return (Singleton<PartyManager>.shared().GetRoubStatistic().SOCreature as HeroCreature).
                                    experienceTable.ToNextLevelExp[level - 1];
        }
        return -1;
    }

	public void SetValue(int level, int currentEXP, int addedEXP)
    {
        Level = level;

        filler.GetComponent<UnityEngine.UI.Slider>().minValue = 0;
        filler.GetComponent<UnityEngine.UI.Slider>().maxValue = GetTNL(level);
        filler.GetComponent<UnityEngine.UI.Slider>().value = currentEXP;

        addedExpText.GetComponent<TextMeshProUGUI>().text = "+ " + 0 + " EXP";

        if (filler.GetComponent<UnityEngine.UI.Slider>().maxValue != -1)
        {
            currentExpText.GetComponent<TextMeshProUGUI>().text = (int)filler.GetComponent<UnityEngine.UI.Slider>().value + 
                                                        " / " + filler.GetComponent<UnityEngine.UI.Slider>().maxValue + " EXP";

            StartCoroutine(EXPAddedCounter(currentEXP, addedEXP));
        }
        else
        {
            filler.GetComponent<UnityEngine.UI.Slider>().maxValue = 1;
            filler.GetComponent<UnityEngine.UI.Slider>().value = 1;

            addedExpText.GetComponent<TextMeshProUGUI>().text = string.Empty; ;
            currentExpText.GetComponent<TextMeshProUGUI>().text = "LEVEL MAXIMUM";

            if (ExpBarOnCompleted != null)
            {
                ExpBarOnCompleted(this.gameObject, isLevelUp);
            }
        }
    }

    IEnumerator EXPAddedCounter(float currentEXP, int addedEXP)
    {
        var startTime = Time.time;
        var percentage = 0f;

        while (percentage < 1)
        {
            // Clamping the elapsed seconds makes the count-up last one second and end exactly at
            // addedEXP.
            percentage = Mathf.Clamp01(Time.time - startTime);
            var currValue = (int)(addedEXP * percentage);

            addedExpText.GetComponent<TextMeshProUGUI>().text = "+ " + currValue + " EXP";

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(EXPCurrCounter(currentEXP, addedEXP));
    }

    IEnumerator EXPCurrCounter(float currentEXP, int addedEXP)
    {
        var startTime = Time.time;
        var percentage = 0f;

        while (percentage < 1)
        {
            percentage = Mathf.Clamp01(Time.time - startTime);
            var currValue = (float)currentEXP + (int)(addedEXP * percentage);

            if (currValue >= filler.GetComponent<UnityEngine.UI.Slider>().maxValue)
            {
                // Rebases the start so later frames continue from the remainder. Example: maximum
                // 100, start 90, gain 30; at 0.5 progress the value is 105, the remainder is 5 and
                // the new start is -15 + 5 = -10, so at full progress the bar shows -10 + 30 = 20
                // toward the next level.
                var sisa = currValue % filler.GetComponent<UnityEngine.UI.Slider>().maxValue;
                currentEXP = -(int)(addedEXP * percentage) + sisa;
                currValue = (float)currentEXP;
                // isLevelUp is only ever set to true, so after any level gained here, the
                // completed event reports true.
                isLevelUp = true;
                Level += 1;

                filler.GetComponent<UnityEngine.UI.Slider>().maxValue = GetTNL(Level);
                TriggerAnimationSpark();
                if (ExpBarOnLevelUp != null)
                {
                    ExpBarOnLevelUp(this.gameObject, true);
                }
            }

            // After a level-up into the cap, GetTNL returns -1, so the bar is shown full and the
            // loop ends early; the completed event still fires after the loop.
            if (filler.GetComponent<UnityEngine.UI.Slider>().maxValue != -1)
            {
                filler.GetComponent<UnityEngine.UI.Slider>().value = currValue;
                currentExpText.GetComponent<TextMeshProUGUI>().text = (int)filler.GetComponent<UnityEngine.UI.Slider>().value + 
                " / " + filler.GetComponent<UnityEngine.UI.Slider>().maxValue + " EXP";
            }
            else
            {
                filler.GetComponent<UnityEngine.UI.Slider>().maxValue = 1;
                filler.GetComponent<UnityEngine.UI.Slider>().value = 1;
                currentExpText.GetComponent<TextMeshProUGUI>().text = "LEVEL MAXIMUM";
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        if (ExpBarOnCompleted != null)
        {
            ExpBarOnCompleted(this.gameObject, isLevelUp);
        }
    }

    void TriggerAnimationSpark()
    {
    }
}
