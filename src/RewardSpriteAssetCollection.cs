using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The rewards' pictures under the rewards' names, the small ones under the name with "_small"
    /// appended; a reward without a picture of its own gets the blank placeholder.
    /// </summary>
    public class RewardSpriteAssetCollection : ListAssetCollection<Sprite, RewardSpriteAssetCollection>
    {
        public Sprite GetRewardSpriteOrDefault(string rewardName)
        {
            return GetAsset(rewardName);
        }

        public Sprite GetRewardSmallSpriteOrDefault(string rewardName)
        {
            return GetAsset(rewardName + "_small");
        }
    }
}
