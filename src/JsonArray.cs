#region

using System;
using UnityEngine;

#endregion

/// <summary>
/// Converts a raw JSON array stored in a resource text file to an array.
/// </summary>
/// <typeparam name="T"></typeparam>
[Serializable]
public class JsonArray<T>
{
    #region Fields and Properties

    public T[] array;

    #endregion

    #region Getter Functions

    /// <summary>
    /// Returns null when the resource is missing, and the callers' loops then throw.
    /// </summary>
    public static T[] GetJsonArray(string _jsonFileName)
    {
        TextAsset jsonTextFile = Resources.Load<TextAsset>(_jsonFileName);
        if (jsonTextFile != null)
        {
            // JsonUtility cannot parse a top-level array, so the text is wrapped as {"array": ...}
            // and read back through this class's array field.
            return JsonUtility.FromJson<JsonArray<T>>("{\"array\":" + jsonTextFile.text + "}").array;
        }

        return null;
    }

    #endregion
}
