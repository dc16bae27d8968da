/*
 * Loads unlock rules from the JsonData/TaskTree resource: each rule lists task ids whose full
 * completion unlocks a second list of task ids. NextTasks reads these rules against the current
 * completion state in DB_Task to work out which tasks are available. The first task of the first
 * rule gates everything until it is fully completed. The first instance survives scene loads, and
 * later copies destroy their GameObject.
 */
#region

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#endregion

public class DB_TaskTree : MonoBehaviour
{
    #region Fields and Properties

    public static DB_TaskTree Instance { get; private set; }

    [SerializeField]
    private List<D_TaskTree> taskTrees = new List<D_TaskTree>();

    // This function returns a list containing the tasks unlocked by the player's current progress.
    public List<D_Task> NextTasks
    {
        get
        {
            List<D_Task> nextAvailableTasks = new List<D_Task>();

            // Needs at least one rule, and its first id must exist in the task database, or this
            // throws.
            D_Task firstTask = TaskDb.GetTask(taskTrees[0].taskIds[0]);


            if (!firstTask.FullCompleted)
            {
                nextAvailableTasks.Add(firstTask);
                return nextAvailableTasks;
            }

            // Looks for the sub-tasks that have to be unlocked.
            foreach (D_TaskTree item in taskTrees)
            {
                bool allCompleted = true;
                foreach (string taskId in item.taskIds)
                {
                    D_Task task = TaskDb.GetTask(taskId);

                    // Ids missing from the task database are skipped, so they never block a rule.
                    if (task != null)
                    {
                        if (!task.FullCompleted)
                        {
                            allCompleted = false;
                            break;
                        }
                    }
                }

                if (allCompleted)
                {
                    foreach (string unlockedTaskId in item.unlockedTaskIds)
                    {
                        D_Task task = TaskDb.GetTask(unlockedTaskId);
                        // Every unlocked id must exist, or task is null and this throws. For
                        // example, with rules {A} to {B, C} and {B, C} to {D}, where A and B are
                        // done and C is not, the result is [C]. A task unlocked by two satisfied
                        // rules is added twice.
                        if (!task.FullCompleted)
                        {
                            nextAvailableTasks.Add(task);
                        }
                    }
                }
            }

            return nextAvailableTasks;
        }
    }

    private DB_Task taskDb;

    /// <summary>
    /// Caches DB_Task.Instance on first access and tries again while it is still null.
    /// </summary>
    private DB_Task TaskDb
    {
        get
        {
            if (taskDb == null)
            {
                taskDb = DB_Task.Instance;
            }

            return taskDb;
        }
    }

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
    }

    #endregion

    #region Database Management

    private void ReadJsonData()
    {
        taskTrees.Clear();

        D_TaskTree_JsonData[] database_TaskTree_JsonData = JsonArray<D_TaskTree_JsonData>.GetJsonArray("JsonData/TaskTree");

        foreach (D_TaskTree_JsonData data in database_TaskTree_JsonData)
        {
            // Rules with an empty task list are skipped.
            if (data.taskIds.Length == 0) continue;

            taskTrees.Add(new D_TaskTree
            {
                taskIds = data.taskIds.ToList(),
                unlockedTaskIds = data.unlockedTaskIds.ToList()
            });
        }
    }

    /// <summary>
    /// Only logs problems. The unlocked-id checks sit inside the loop over task ids, so each
    /// problem with an unlocked id is reported once per listed task: with two task ids, a missing
    /// unlocked id logs twice.
    /// </summary>
    private void CheckValueError()
    {
        List<string> passTaskIds = new List<string>();
        List<string> failTaskIds = new List<string>();
        foreach (D_TaskTree tree in taskTrees)
        {
            bool fail = false;
            List<string> failNotes = new List<string>();

            // Collects the rule's task ids, separated by spaces, for the header line.
            string message = string.Empty;

            foreach (var taskId in tree.taskIds)
            {
                message += taskId + " ";

                if (TaskDb.GetTask(taskId) == null)
                {
                    fail = true;
                    failNotes.Add($"<color=blue>{taskId}</color> <color=red>task not found in TaskDb.</color>");
                }

                foreach (var unlockedTaskid in tree.unlockedTaskIds)
                {
                    if (taskId == unlockedTaskid)
                    {
                        fail = true;
                        failNotes.Add($"<color=blue>{unlockedTaskid}</color> <color=red>attempting to unlock self.</color>");
                    }

                    if (TaskDb.GetTask(unlockedTaskid) == null)
                    {
                        fail = true;
                        failNotes.Add($"<color=blue>{unlockedTaskid}</color> <color=red>task not found in TaskDb.</color>");

                    }
                }
            }

            if (fail)
            {
                Debug.Log($"<color=green>Checking Task Tree</color> <color=blue>{message}</color>");
                for (int i = 0; i < failNotes.Count; i++)
                {
                    Debug.LogError(failNotes[i]);
                }
            }
        }
    }

    #endregion

    #region Static Functions

    #endregion

    #region Instance Function

    #endregion

    #region Coroutines

    #endregion

    #region Events

    #endregion

}
