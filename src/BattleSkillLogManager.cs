/*
 * Creates skill-log entries: the prefab instance is parented to the left or right container, that
 * side's icon and label are filled in, and its animation is started.
 */
using UnityEngine;
using Alriria.Core;

public class BattleSkillLogManager : SingletonMonoBehaviour<BattleSkillLogManager>
{
    public GameObject                   LogItemPrefab;
    public GameObject                   leftContainer;
    public GameObject                   rightContainer;

    public void AddLog(Sprite iconImage, string skillDescription, BattleSkillLogType positionType)
    {
        GameObject newItem = Instantiate(LogItemPrefab);
        switch (positionType)
        {
            case BattleSkillLogType.BattleSkillLogType_LEFT:
                {
                    newItem.transform.SetParent(leftContainer.transform);
                    newItem.GetComponent<BattleSkillLogItem>().leftImageIcon.sprite = iconImage;
                    newItem.GetComponent<BattleSkillLogItem>().leftTextLabel.text = skillDescription;
                    newItem.GetComponent<BattleSkillLogItem>().RunLeftAnimation();
                    break;
                }
            case BattleSkillLogType.BattleSkillLogType_RIGHT:
                {
                    newItem.transform.SetParent(rightContainer.transform);
                    newItem.GetComponent<BattleSkillLogItem>().rightImageIcon.sprite = iconImage;
                    newItem.GetComponent<BattleSkillLogItem>().rightTextLabel.text = skillDescription;
                    newItem.GetComponent<BattleSkillLogItem>().RunRightAnimation();
                    break;
                }
        }
        // SetParent keeps the item's world scale by default, so its local scale is reset to one
        // after parenting to match the container.
        newItem.transform.localScale = Vector3.one;
    }

}
