/*
 * Serializable record pairing an item id with an array of speech strings.
 */
using UnityEngine;

[System.Serializable]
public class D_InteractableProp
{
    public string itemId;
    public string[] speeches;
}
