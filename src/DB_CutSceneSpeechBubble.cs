/*
 * Loads cut scene speech bubble records from JSON in Awake into a persistent singleton. It returns
 * the record matching a cut scene id and bubble index, which DB_CutScene's check uses while
 * counting SpeechBubble steps.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

public class DB_CutSceneSpeechBubble : MonoBehaviour
{
    public static DB_CutSceneSpeechBubble Instance { get; private set; }

    [SerializeField]
    private List<D_CutSceneSpeechBubble> cutSceneSpeechBubbles = new List<D_CutSceneSpeechBubble>();
    
    void Awake()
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

    void Start()
    {
    }

    /// <summary>
    /// Linear search for the first record with both the given cut scene id and index; null when
    /// none matches.
    /// </summary>
    public D_CutSceneSpeechBubble GetCutSceneSpeechBubble(string _cutSceneId, int _index)
    {
        foreach (D_CutSceneSpeechBubble cutSceneSpeechBubble in cutSceneSpeechBubbles)
        {
            if (cutSceneSpeechBubble.cutSceneId == _cutSceneId && cutSceneSpeechBubble.index == _index)
            {
                return cutSceneSpeechBubble;
            }
        }

        return null;
    }

    private void ReadJsonData()
    {
        cutSceneSpeechBubbles.Clear();

        // The JSON array replaces the list entirely, discarding any inspector entries.
        cutSceneSpeechBubbles = JsonArray<D_CutSceneSpeechBubble>.GetJsonArray(JSON_DIRECTORY).ToList();
    }

    private void CheckValueError()
    {
        
    }

    private const string JSON_DIRECTORY = "JsonData/CutSceneSpeechBubble";
}
