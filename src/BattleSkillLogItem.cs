/*
 * Shows one skill-log entry by firing its left or right animator trigger, then destroys its own
 * object 2.3 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BattleSkillLogItem : MonoBehaviour
{
    public Image                leftImageIcon;
    public TextMeshProUGUI      leftTextLabel;
    public Image                rightImageIcon;
    public TextMeshProUGUI      rightTextLabel;

    public void RunLeftAnimation()
    {
        GetComponent<Animator>().SetTrigger("BattleSkillLogLeft");
        Destroy(gameObject, 2.3f);
    }

    public void RunRightAnimation()
    {
        GetComponent<Animator>().SetTrigger("BattleSkillLogRight");
        Destroy(gameObject, 2.3f);
    }
}
