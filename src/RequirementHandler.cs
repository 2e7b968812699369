/*
 * Holds the image and the two texts through which a quest requirement row is filled.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequirementHandler : MonoBehaviour {
    public Image requirementImage;
    public Text requirementAmount;
    public Text requirementMission;
}
