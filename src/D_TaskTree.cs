/*
 * Serializable task tree: task ids alongside unlocked task ids, as lists at runtime and arrays in
 * JSON.
 */
using System.Collections.Generic;

[System.Serializable]
public class D_TaskTree
{
    public List<string> taskIds;
    public List<string> unlockedTaskIds;
}

[System.Serializable]
public class D_TaskTree_JsonData
{
    public string[] taskIds;
    public string[] unlockedTaskIds;
}
