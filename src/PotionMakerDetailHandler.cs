/*
 * Fills the requirement list, reward list and price for one mini-game. It then returns whether
 * every item requirement is met, as the requirement viewer reports after loading.
 */
using UnityEngine;

public class PotionMakerDetailHandler : MonoBehaviour {
    public PotionMakerRequirementViewer requirementViewer;
    public PotionMakerRewardViewer rewardViewer;
    public CurrencyViewer price;

    public bool SetMiniGameDetail(SOMiniGame miniGame)
    {
        requirementViewer.LoadItems(miniGame.requirement.items);
        rewardViewer.LoadItems(miniGame.rewards);
        price.coins = miniGame.requirement.prices;

        return requirementViewer.IsAdequate;
    }
}
