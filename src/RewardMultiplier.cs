/// <summary>
/// Mini-game grades as AchievementController.TriggerMinigameReward counts them.
/// </summary>
public static class RewardMultiplier {
    public const int Perfect = 0;
    public const int Great = 1;
    public const int Nice = 2;
}
