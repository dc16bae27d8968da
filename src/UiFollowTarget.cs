/*
 * Registers each instance in a static id lookup so other code can find a follow target and its
 * offset by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiFollowTarget : MonoBehaviour
{
    public static Dictionary<string, UiFollowTarget> targets = new Dictionary<string, UiFollowTarget>();

    public string id;

    public Vector3 offset;

    public static UiFollowTarget GetTarget(string _id)
    {
        if (targets.ContainsKey(_id) == true)
        {
            return targets[_id];
        }
        else
        {
            return null;
        }
    }

    void Awake()
    {
        // With a duplicate id the first registered instance keeps the entry and later ones are
        // never found by GetTarget.
        if (targets.ContainsKey(id) == false)
        {
            targets.Add(id, this);
        }
    }

    void OnDestroy()
    {
        // Frees the id for the object that wakes when the scene loads again.
        if (GetTarget(id) == this)
        {
            targets.Remove(id);
        }
    }
}
