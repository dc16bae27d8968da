/*
 * Serializable record listing a rewards array for one level number.
 */
using UnityEngine;

[System.Serializable]
public class D_LevelReward
{
    public int level;
    public RewardContent[] rewards;
}
