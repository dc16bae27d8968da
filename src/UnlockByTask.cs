/*
 * Sets this object's active state as DB_Task reports each loaded task, comparing completions
 * against per-task thresholds.
 */
using UnityEngine;

public class UnlockByTask : MonoBehaviour
{
    [System.Serializable]
    public class D_UnlockByTask
    {
        public string taskId;
        public int taskCompletedCount;
        public bool toggleState;
    }

    public D_UnlockByTask[] unlockConditions;

    private bool conditionFailed;
    private DB_Task.TaskDataLoaded taskDataLoaded;

    void Awake()
    {
        // The handler is stored in a field so OnDestroy can remove the same delegate instance.
        taskDataLoaded = (_task) =>
        {
            // Once one condition has failed, later task reports are ignored, so the object stays
            // in the failed state.
            if (conditionFailed) return;

            foreach (D_UnlockByTask cond in unlockConditions)
            {
                if (conditionFailed) break;

                if (cond.taskId == _task.id)
                {
                    if (_task.completed >= cond.taskCompletedCount)
                    {
                        gameObject.SetActive(cond.toggleState);
                    }
                    else
                    {
                        // Example: taskCompletedCount 3 with completed 2 sets the opposite of
                        // toggleState.
                        gameObject.SetActive(!cond.toggleState);
                        conditionFailed = true;
                    }
                }
            }
        };
        DB_Task.OnTaskDataLoaded += taskDataLoaded;
    }

    void OnDestroy()
    {
        DB_Task.OnTaskDataLoaded -= taskDataLoaded;
    }
}
