/*
 * Serializable record pairing a level number with the rewards granted for it.
 */
using UnityEngine;

[System.Serializable]
public class D_LevelReward_JsonData
{
    public int level;
    public RewardContent[] rewards;
}
