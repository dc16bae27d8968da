using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The task list: one QuestListing for each next task of the task tree.
/// </summary>
public class C_Task : MonoBehaviour
{
    public static C_Task Instance { get; private set; }

    /// <summary>
    /// The star counter of the list, where a task's stars fly from.
    /// </summary>
    public RectTransform starUiRect;

    [SerializeField]
    private GameObject taskListings;
    [SerializeField]
    private QuestListing[] questListings;
    [SerializeField]
    private Button closeButton;
    /// <summary>
    /// Backdrop behind the list that keeps taps off the town while the list is open.
    /// </summary>
    [SerializeField]
    private GameObject raycastBlocker;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    #region Public Functions

    /// <summary>
    /// Bound to the Quest button. Listings beyond the number of next tasks are hidden.
    /// </summary>
    public void Open()
    {
        List<D_Task> nextTasks = DB_TaskTree.Instance.NextTasks;

        for (int i = 0; i < questListings.Length; i++)
        {
            questListings[i].gameObject.SetActive(i < nextTasks.Count);
            if (i < nextTasks.Count)
            {
                questListings[i].Initialise(nextTasks[i]);
            }
        }

        raycastBlocker.SetActive(true);
        taskListings.SetActive(true);
    }

    /// <summary>
    /// Bound to the close button.
    /// </summary>
    public void Close()
    {
        DisableRaycast();
        HideTaskListings();
    }

    public void HideTaskListings()
    {
        taskListings.SetActive(false);
    }

    public void DisableCloseFunction()
    {
        closeButton.interactable = false;
    }

    public void EnableCloseFunction()
    {
        closeButton.interactable = true;
    }

    public void DisableRaycast()
    {
        raycastBlocker.SetActive(false);
    }

    #endregion
}
