/*
 * Serializable task data: a runtime form with a loaded icon, and a JSON form that names the icon
 * by file path.
 */
using UnityEngine;

[System.Serializable]
public class D_Task
{
    public string id;
    public string description;
    public Sprite icon;
    public int[] starCosts;
    public int completed;

    /// <summary>
    /// True once completed reaches the number of star costs; with costs [1, 2, 3], completed must
    /// be 3.
    /// </summary>
    public bool FullCompleted { get => completed == starCosts.Length; }
}

[System.Serializable]
public class D_Task_JsonData
{
    public string id;
    public string description;
    public string iconFilePath;
    public int[] starCosts;
}
