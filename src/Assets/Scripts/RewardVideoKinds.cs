// Kinds of rewarded video for ThirdParty_ADMob.RewardVideoShow(int); PopupManager.HandleRewardAd grants the reward by the same number.
public static class RewardVideoKinds
{
    public const int gem = 0;
    public const int hint = 2;
}
