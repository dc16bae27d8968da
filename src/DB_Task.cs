/*
 * Loads task definitions from the JsonData/Task resource at Awake and loads each icon sprite from
 * Resources. In Start, after every Awake has run, saved completion values from PlayerPrefs are
 * applied and OnTaskDataLoaded is raised for each task. SaveTaskState writes the values back under
 * the same per-task key.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class DB_Task : MonoBehaviour
{
    #region Fields and Properties

    public static DB_Task Instance { get; private set; }

    /// <summary>
    /// Formatted with a task id, for example "TaskCompleted_t1", to give each task its own
    /// PlayerPrefs key.
    /// </summary>
    private const string TaskCompletedPPKey = "TaskCompleted_{0}";

    public delegate void TaskDataLoaded(D_Task _task);
    /// <summary>
    /// Static and raised once per task during Start, so handlers must subscribe before then or they
    /// miss the initial load.
    /// </summary>
    public static event TaskDataLoaded OnTaskDataLoaded;

    private D_Task[] databaseItems;

    [SerializeField]
    private List<D_Task> tasks = new List<D_Task>();

    public List<D_Task> Tasks => tasks;

    #endregion

    #region Unity Defaults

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
        LoadTaskState();
    }

    /// <summary>
    /// Only logs problems. A task with exactly one star cost needs a cutscene named after its id,
    /// while any other count needs one per stage: task "t" with 3 costs needs "t_1", "t_2" and
    /// "t_3", and zero costs checks nothing.
    /// </summary>
    private void CheckValueError()
    {
        DB_CutScene cutsceneDb = DB_CutScene.Instance;

        foreach (D_Task task in tasks)
        {
            if (task.icon == null)
            {
                Debug.LogError($"<color=red>Task <color=blue>{task.id}</color> no icon found.</color>");
            }

            if (task.starCosts.Length == 1)
            {
                if (cutsceneDb.GetCutScene(task.id) == null)
                {
                    Debug.LogError($"<color=red>No cutscene</color> <color=blue>{task.id}</color> <color=red>is found.</color>");
                }
            }
            else
            {
                for (int i = 0; i < task.starCosts.Length; i++)
                {
                    string s = $"{task.id}_{i + 1}";

                    if (cutsceneDb.GetCutScene(s) == null)
                    {
                        Debug.LogError($"<color=red>No cutscene</color> <color=blue>{s}</color> <color=red>is found.</color>");
                    }
                }
            }
        }
    }

    #endregion

    #region Database Management

    private void ReadJsonData()
    {
        tasks.Clear();

        D_Task_JsonData[] taskJsonDatas = JsonArray<D_Task_JsonData>.GetJsonArray("JsonData/Task");

        foreach (D_Task_JsonData data in taskJsonDatas)
        {
            // Only an exactly empty id is skipped.
            if (data.id == string.Empty) continue;

            tasks.Add(new D_Task
            {
                id = data.id,
                description = data.description,
                starCosts = data.starCosts,
                icon = Resources.Load<Sprite>(data.iconFilePath)
            });
        }
    }

    private void LoadTaskState()
    {
        foreach (D_Task task in tasks)
        {
            string key = string.Format(TaskCompletedPPKey, task.id);
            // Tasks with no saved key keep whatever completed value they were created with.
            if (PlayerPrefs.HasKey(key))
            {
                task.completed = PlayerPrefs.GetInt(key);
            }

            if(OnTaskDataLoaded != null)
            {
                OnTaskDataLoaded(task);
            }
        }
    }

    /// <summary>
    /// Writes every task's completed value, then PlayerPrefs.Save flushes them to storage.
    /// </summary>
    public void SaveTaskState()
    {
        foreach (D_Task task in tasks)
        {
            string key = string.Format(TaskCompletedPPKey, task.id);
            PlayerPrefs.SetInt(key, task.completed);
        }

        PlayerPrefs.Save();
    }

    #endregion

    #region Type | Function()

    public D_Task GetTask(string _id)
    {
        foreach (D_Task task in tasks)
        {
            if (task.id == _id)
            {
                return task;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns -1 when no task has the id; otherwise the position in JSON load order.
    /// </summary>
    public int GetIndexOfTask(string _id)
    {
        for (int i = 0; i < tasks.Count; i++)
        {
            if (tasks[i].id == _id)
            {
                return i;
            }
        }

        return -1;
    }

    #endregion
}
