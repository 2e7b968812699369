/*
 * Fills a quest's reward display: the experience and coin amounts go to their viewers, and each
 * reward item becomes a prefab row under this object showing its sprite and quantity. The row list
 * is created in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardViewer : MonoBehaviour {

	public GameObject rewardsPrefab;
	public CurrencyViewer currencyViewer;
    public ExpViewer expViewer;
	private List<GameObject> rewardsGameObject;

	private void Awake () {
		rewardsGameObject = new List<GameObject> ();
	}

	public void SetQuestExp (int ExpAmount) {
		expViewer.Experience = ExpAmount;
	}

	public void SetQuestPrize (Currency currency) {
		currencyViewer.coins = currency;
	}

	/// <summary>
	/// Rows are added in the order of questReward.
	/// </summary>
	public void SetQuestRewards (List<ItemWithAmount> questReward) {
		foreach (var reward in questReward) {
			var instance = createRewardObject ();
			instance.GetComponent<RewardHandler> ().rewardImage.sprite = reward.item.itemSprite;
            instance.GetComponent<RewardHandler>().rewardAmount.text = reward.qty.ToString();
			rewardsGameObject.Add (instance);
		}
	}

	public GameObject createRewardObject () {
		var instance = GameObject.Instantiate (rewardsPrefab);
		instance.GetComponent<RectTransform> ().SetParent (gameObject.GetComponent<RectTransform> (), false);
		return instance;
	}
}
