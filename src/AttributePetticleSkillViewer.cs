/*
 * Fills a skill card: the petticle skill type picks the background sprite and the ACTIVE or
 * PASSIVE label, and the skill supplies the name and description.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttributePetticleSkillViewer : MonoBehaviour {

    public Sprite activeSprite;
    public Sprite passiveSprite;
    public Text skillTypeText;
    public Image skillImageBG;
    public Image skillImage;
    public Text skillName;
    public Text skillDetail;

    public void SetPetticleSkill(PetticleSkillType skillType, SOSkill skill)
    {
        // A type other than Active or Passive leaves the background and label unchanged, and only
        // the name and description are updated.
        switch (skillType)
        {
            case PetticleSkillType.Active:
                skillImageBG.sprite = activeSprite;
                skillTypeText.text = "ACTIVE";
                break;
            case PetticleSkillType.Passive:
                skillImageBG.sprite = passiveSprite;
                skillTypeText.text = "PASSIVE";
                break;
        }

        SetBuffSkill(skill);

    }

    public void SetBuffSkill(SOSkill skill)
    {
        skillName.text = skill.GetSkillName();
        skillDetail.text = skill.GetSkillDescription();
    }
}
