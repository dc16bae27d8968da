/*
 * Serializable holders: an item reward with amount, and a sprite array.
 */
using UnityEngine;

[System.Serializable]
public class RewardContent
{
    public ItemID reward;
    public int amount;
}


[System.Serializable]
public class RewardContentSprite
{
    public Sprite[] sprites;
}
