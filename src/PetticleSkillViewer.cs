/*
 * Fills a skill's name and description texts from an SOSkill, which must be non-null.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetticleSkillViewer : MonoBehaviour {
    public Image skillImage;
    public Text skillName;
    public Text skillDetail;

    public void SetBuffSkill(SOSkill skill)
    {
        skillName.text = skill.GetSkillName();
        skillDetail.text = skill.GetSkillDescription();
    }
}
