/*
 * Loads interactable prop entries from the JsonData/InteractableProps resource during Awake into a
 * dictionary keyed by item id, which GetProp reads. The instance runs as a singleton kept across
 * scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class DB_InteractableProp : MonoBehaviour
{
    public static DB_InteractableProp Instance { get; private set; }

    private static string TaskCompletedPPKey = "TaskCompleted_{0}";

    private Dictionary<string, D_InteractableProp> props = new Dictionary<string, D_InteractableProp>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        ReadJsonData();
    }

    private void Start()
    {
    }

    /// <summary>
    /// Logs only how many props were loaded.
    /// </summary>
    private void CheckValueError()
    {
        Debug.Log($"{props.Count} is added into the database.");
    }

    #region Database Management

    private void ReadJsonData()
    {
        props.Clear();

        D_InteractableProp_JsonData[] propJsonDatas = JsonArray<D_InteractableProp_JsonData>.GetJsonArray("JsonData/InteractableProps");

        foreach (D_InteractableProp_JsonData data in propJsonDatas)
        {
            // Only an exactly empty id is skipped. Dictionary.Add throws on a duplicate or null
            // itemId, which stops the load partway through.
            if (data.itemId == string.Empty) continue;

            props.Add(data.itemId, new D_InteractableProp
            {
                itemId = data.itemId,
                speeches = data.speeches,
            });
        }
    }

    #endregion

    #region Getter Function

    /// <summary>
    /// Returns null for an unknown id; a null id makes ContainsKey throw.
    /// </summary>
    public D_InteractableProp GetProp(string _id)
    {

        if (props.ContainsKey(_id))
        {
            return props[_id];
        }

        return null;
    }

    #endregion
}
