/*
 * Serializable rule tying a task to a dialogue point, with a runtime form using an enum condition
 * and a JSON form storing it as an int.
 */
using UnityEngine;

[System.Serializable]
public class D_TaskNotification
{
    public enum Condition
    {
        Dialogue,
    }

    public Condition condition;
    public string taskId;

    [Header("Dialogue Based")]
    public string dialogueId;
    public int dialogueSentenceIndex;
}

[System.Serializable]
public class D_TaskNotification_JsonData
{
    public int condition;
    public string taskId;

    [Header("Dialogue Based")]
    public string dialogueId;
    public int dialogueSentenceIndex;
}
