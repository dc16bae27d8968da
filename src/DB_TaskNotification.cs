/*
 * Loads task notification entries from the JsonData/TaskNotification resource at Awake; each entry
 * links a task to a condition and, for dialogue conditions, to a dialogue sentence. The task and
 * dialogue databases are reached lazily through their singletons and are used only by
 * CheckValueError. The first instance survives scene loads, and later copies destroy their
 * GameObject.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class DB_TaskNotification : MonoBehaviour
{
    #region Fields and Properties

    public static DB_TaskNotification Instance { get; private set; }

    public List<D_TaskNotification> TaskNotifications => taskNotifications;

    private DB_Dialogue dialogueDb;
    private DB_Task taskDb;

    [SerializeField]
    private List<D_TaskNotification> taskNotifications = new List<D_TaskNotification>();

    /// <summary>
    /// Caches DB_Dialogue.Instance on first access and tries again while it is still null.
    /// </summary>
    private DB_Dialogue DialogueDb
    {
        get
        {
            if (dialogueDb == null)
            {
                dialogueDb = DB_Dialogue.Instance;
            }

            return dialogueDb;
        }
    }

    /// <summary>
    /// Caches DB_Task.Instance the same way.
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
        taskNotifications.Clear();

        D_TaskNotification_JsonData[] taskNotificationJsonDatas = JsonArray<D_TaskNotification_JsonData>.GetJsonArray("JsonData/TaskNotification");

        foreach (D_TaskNotification_JsonData data in taskNotificationJsonDatas)
        {
            // Only an exactly empty task id is skipped.
            if (data.taskId == string.Empty)
                continue;

            taskNotifications.Add(new D_TaskNotification
            {
                condition = (D_TaskNotification.Condition)data.condition,
                taskId = data.taskId,
                dialogueId = data.dialogueId,
                dialogueSentenceIndex = data.dialogueSentenceIndex,
            });
        }
    }

    /// <summary>
    /// Only logs problems: the task must exist, and a Dialogue notification needs an existing
    /// dialogue with a valid sentence index.
    /// </summary>
    private void CheckValueError()
    {
        List<string> passId = new List<string>();
        foreach (D_TaskNotification notification in taskNotifications)
        {
            bool fail = false;
            List<string> failNotes = new List<string>();

            // A missing task does not stop the dialogue check, so one notification can log several
            // notes.
            if (TaskDb.GetTask(notification.taskId) == null)
            {
                fail = true;
                failNotes.Add($"<color=blue>{notification.taskId}</color> <color=red>task not found in TaskDb.</color>");
            }
            else
            {
                passId.Add(notification.taskId);
            }

            if (notification.condition == D_TaskNotification.Condition.Dialogue)
            {
                if (string.IsNullOrEmpty(notification.dialogueId))
                {
                    fail = true;
                    failNotes.Add("<color=red>Dialogue id is empty.</color>");
                }
                else
                {
                    var dialogue = DialogueDb.GetDialogue(notification.dialogueId);

                    if (DialogueDb.GetDialogue(notification.dialogueId) == null)
                    {
                        fail = true;
                        failNotes.Add($"<color=blue>{notification.dialogueId}</color> <color=red>dialogue does not exist in DialogueDb.</color>");
                    }
                    else if (notification.dialogueSentenceIndex > dialogue.TotalSentences - 1)
                    {
                        fail = true;
                        failNotes.Add($"<color=blue>{notification.dialogueId}</color> <color=red>does not have sentence {notification.dialogueSentenceIndex}</color>");
                    }
                }
            }

            // The header is logged only when there are notes, so a valid notification logs
            // nothing.
            if (fail)
            {
                Debug.Log($"<color=green>Checking Task Notification</color> <color=blue>{notification.taskId}</color>");
                for (int i = 0; i < failNotes.Count; i++)
                {
                    Debug.LogError(failNotes[i]);
                }
            }
        }
    }

    #endregion

    #region Getter Function

    #endregion

    #region Type | Function()

    #endregion

    #region Checker | Function()

    #endregion

    #region Property Trigger Function

    #endregion

}
