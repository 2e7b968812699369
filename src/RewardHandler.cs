/*
 * Holds the image and the amount text through which one quest reward row is filled.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardHandler : MonoBehaviour {
	public Image rewardImage;
	public Text rewardAmount;
}
