/*
 * Serializable holder, so a sprite array can be edited inline in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class IapSprites
{
    public Sprite[] sprites;
}
