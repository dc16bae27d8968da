// Stand-in for the match-3 engine's Transform and list helpers.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameCoreExtensions
{
    public static void DestroyChilds(this Transform _transform)
    {
        foreach (Transform child in _transform)
            UnityEngine.Object.Destroy(child.gameObject);
    }

    public static void Reset(this Transform _transform)
    {
        _transform.localPosition = Vector3.zero;
        _transform.localRotation = Quaternion.identity;
        _transform.localScale = Vector3.one;
    }

    // Every descendant, and the transform itself when _self.
    public static List<Transform> AllChild(this Transform _transform, bool _self)
    {
        List<Transform> list = new List<Transform>();
        if (_self) list.Add(_transform);
        foreach (Transform child in _transform)
            list.AddRange(child.AllChild(true));
        return list;
    }

    public static RectTransform rect(this Transform _transform)
    {
        return _transform.GetComponent<RectTransform>();
    }

    // Both come from the same prefab of Content (copies keep the prefab's name).
    public static bool EqualContent(this Component _a, Component _b)
    {
        return _a.name == _b.name;
    }

    public static bool Contains<T>(this IEnumerable<T> _list, Func<T, bool> _predicate)
    {
        foreach (T item in _list)
            if (_predicate(item)) return true;
        return false;
    }
}
