/*
 * Chooses which of the play and quest buttons to show and wobble, checked on Start and on every
 * enable. While currentLevel - 1 is 5 or less only one button shows, play or quest; later levels
 * show both without wobbling.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestPlayButtonController : MonoBehaviour {
  [SerializeField] private GameObject playButton;
  [SerializeField] private GameObject questButton;

  [SerializeField] private Animator playButtonAnim;
  [SerializeField] private Animator questButtonAnim;

  private DB_TaskTree taskTreeDb;
  /// <summary>
  /// Looked up from the singleton on first use and cached afterwards.
  /// </summary>
  private DB_TaskTree TaskTreeDB {
    get {
      if (taskTreeDb == null) {
        taskTreeDb = DB_TaskTree.Instance;
      }
      return taskTreeDb;
    }
  }

  private DB_Task taskDb;
  private DB_Task TaskDB {
    get {
      if (taskDb == null) {
        taskDb = DB_Task.Instance;
      }
      return taskDb;
    }
  }

  private void Start() {
    Check();
  }

  private void OnEnable() {
    Check();
  }

  private void Check() {
    // With currentLevel 4, latestLevel is 3; a next task at index 3 or higher shows the play
    // button, and with no next tasks the index stays -1, so any level from 0 up shows the quest
    // button.
    int latestLevel = LevelProgress.Instance.currentLevel - 1;

    int latestTaskIndex = -1;
    List<D_Task> nextTasks = TaskTreeDB.NextTasks;
    if (nextTasks.Count > 0) {
      latestTaskIndex = TaskDB.GetIndexOfTask(nextTasks[0].id);
    }

    if (latestLevel <= 5) {
      if (latestLevel <= latestTaskIndex) {
        questButton.SetActive(false);
        playButton.SetActive(true);

        questButtonAnim.Play("Default", 0, 0);
        playButtonAnim.Play("Wobble", 0, 0);
      } else {
        questButton.SetActive(true);
        playButton.SetActive(false);

        questButtonAnim.Play("Wobble", 0, 0);
        playButtonAnim.Play("Default", 0, 0);
      }
    } else {
      questButton.SetActive(true);
      playButton.SetActive(true);

      questButtonAnim.Play("Default", 0, 0);
      playButtonAnim.Play("Default", 0, 0);
    }
  }
}
