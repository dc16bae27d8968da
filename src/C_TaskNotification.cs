/*
 * Shows a task popup, one at a time, when a configured dialogue sentence or speech bubble
 * finishes. At Start, each notification database entry subscribes a handler either to dialogue
 * sentence-ended events or to speech-bubble-ended events, and a match appends that entry to a
 * queue. If nothing is showing, a show coroutine takes the head of the queue, fills the icon and
 * text from the task database, plays the animation and sound, waits, then starts the hide
 * coroutine. The hide coroutine clears the running handle and starts the next queued entry, so the
 * queue drains one popup after another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class C_TaskNotification : MonoBehaviour
{
    public static C_TaskNotification Instance { get; private set; }	// Singleton

    [SerializeField]
    private GameObject canvas;
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private Animator panelAnim;
    [SerializeField]
    private Image taskIconImage;
    [SerializeField]
    private Text taskNameText;

    private DB_TaskNotification taskNotificationDb;
    /// <summary>
    /// Looked up from DB_TaskNotification.Instance on first access and cached after that.
    /// </summary>
    private DB_TaskNotification TaskNotificationDb
    {
        get
        {
            if (taskNotificationDb == null)
            {
                taskNotificationDb = DB_TaskNotification.Instance;
            }

            return taskNotificationDb;
        }
    }

    private DB_Task taskDb;
    /// <summary>
    /// Looked up from DB_Task.Instance on first access and cached after that.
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

    /// <summary>
    /// Set when a show starts and cleared only at the end of hiding, so it marks the popup as busy
    /// through both coroutines.
    /// </summary>
    private Coroutine showNotificationCorou;
    /// <summary>
    /// First in, first out: index 0 is shown next.
    /// </summary>
    private List<D_TaskNotification> queuedTaskNotifications = new List<D_TaskNotification>();

    /// <summary>
    /// Reused for every yield, so one popup lasts 0.75 + 2 + 0.75 = 3.5 seconds from show until the
    /// canvas turns off.
    /// </summary>
    private WaitForSeconds animDelay = new WaitForSeconds(0.75f);
    private WaitForSeconds hideDelay = new WaitForSeconds(2);

    private void Awake()
    {
        // Singleton
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    private void Start()
    {
        Initialise();
    }

    private void Initialise()
    {
        foreach (D_TaskNotification taskNotification in TaskNotificationDb.TaskNotifications)
        {
            // Dialogue entries listen to C_Dialogue, and every other condition listens to speech
            // bubbles.
            switch (taskNotification.condition)
            {
                case D_TaskNotification.Condition.Dialogue:
                    HandleDialogueBasedTaskNotification(taskNotification);
                    break;
                default:
                    HandleSpeechBubbleBasedNotification(taskNotification);
                    break;
            }
        }
    }

    private void HandleSpeechBubbleBasedNotification(D_TaskNotification _taskNotification)
    {
        C_SpeechBubble.OnSpeechEndedTask += delegate (D_CutSceneSpeechBubble _speechBubble)
        {
            // Null bubbles are ignored, and a match needs both the cutscene id and the index.
            if (_speechBubble == null) return;

            if (_speechBubble.cutSceneId == _taskNotification.dialogueId
                && _speechBubble.index == _taskNotification.dialogueSentenceIndex)
            {
                Debug.Log("Queueing notification " + _taskNotification.taskId);
                QueueTaskNotification(_taskNotification);
            }
        };
    }

    private void HandleDialogueBasedTaskNotification(D_TaskNotification _taskNotification)
    {
        // The skipped flag is not checked, so a skipped sentence still queues its notification.
        C_Dialogue.OnSentenceEnded += delegate (string _dialogueId, int _sentenceIndex, bool _skipped)
        {
            if (_dialogueId == _taskNotification.dialogueId
                && _sentenceIndex == _taskNotification.dialogueSentenceIndex)
            {
                Debug.Log("Queueing notification " + _taskNotification.taskId);
                QueueTaskNotification(_taskNotification);
            }
        };
    }

    private void QueueTaskNotification(D_TaskNotification _taskNotification)
    {
        queuedTaskNotifications.Add(_taskNotification);

        // When busy, the new entry waits in the queue and is picked up by HideTaskNotification.
        if (!IsTaskNotificationActiveOrDelayed())
        {
            showNotificationCorou = StartCoroutine(ShowTaskNotification());
        }
    }

    private bool IsTaskNotificationActiveOrDelayed()
    {
        return canvas.activeSelf || showNotificationCorou != null;
    }

    private IEnumerator ShowTaskNotification()
    {
        // Callers start this only right after an Add or a Count > 0 check, so index 0 exists.
        D_TaskNotification taskNotification = queuedTaskNotifications[0];

        D_Task task = TaskDb.GetTask(taskNotification.taskId);

        // Special name check
        task.description = SpecialNames.ReplaceSpecialName(task.description);
        taskNameText.text = task.description;

        taskIconImage.sprite = task.icon;
        taskIconImage.preserveAspect = true;

        // Dequeued before the waits, so entries arriving during display line up behind it.
        queuedTaskNotifications.RemoveAt(0);

        // Show notification
        canvas.SetActive(true);

        panelAnim.Play("Show");

        // The sound is skipped while AudioAssistant reports SFX as muted.
        if (!AudioAssistant.Instance.isSfxMute)
        {
            audioSource.Play();
        }

        yield return animDelay;

        // Delay before hiding
        yield return hideDelay;

        // The handle still points to this coroutine, so the busy check stays true while hiding.
        StartCoroutine(HideTaskNotification());
    }

    private IEnumerator HideTaskNotification()
    {
        // Hide notification
        panelAnim.Play("Hide");

        yield return animDelay;

        canvas.SetActive(false);

        // Cleared so the popup reads as idle if the queue is empty.
        showNotificationCorou = null;

        if (queuedTaskNotifications.Count > 0)
        {
            showNotificationCorou = StartCoroutine(ShowTaskNotification());
        }
    }
}
