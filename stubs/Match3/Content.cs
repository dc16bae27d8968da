// Stand-in for the match-3 engine's content library: the prefabs are the (inactive) children of the Content object.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Content : MonoBehaviourAssistant<Content>
{
    public static List<T> GetPrefabList<T>(Func<T, bool> _filter) where T : Component
    {
        List<T> list = new List<T>();
        foreach (Transform item in main.transform)
        {
            T prefab = item.GetComponent<T>();
            if (prefab && _filter(prefab)) list.Add(prefab);
        }
        return list;
    }

    public static T GetItem<T>(string _name) where T : Component
    {
        return Emit(main.transform.Find(_name).GetComponent<T>());
    }

    // A live copy of a prefab, named as the prefab.
    public static T Emit<T>(T _original) where T : Component
    {
        T item = Instantiate(_original);
        item.name = _original.name;
        item.gameObject.SetActive(true);
        return item;
    }
}

// Marks a field that holds a prefab of Content.
[AttributeUsage(AttributeTargets.Field)]
public class ContentSelector : Attribute
{
}
