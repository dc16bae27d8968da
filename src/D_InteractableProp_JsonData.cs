/*
 * Same fields as D_InteractableProp: an item id plus an array of speech strings.
 */
using UnityEngine;

[System.Serializable]
public class D_InteractableProp_JsonData
{
    public string itemId;
    public string[] speeches;
}
