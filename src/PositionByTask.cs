/*
 * Moves and turns this object to a configured transform once task data loads, choosing by how many
 * times each listed task has been completed. Awake builds a single multicast handler for
 * DB_Task.OnTaskDataLoaded. Entries run in list order, so later matches override earlier ones, and
 * the first listed task short of its count stops all further moves, on later loads too.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PositionByTask : MonoBehaviour {
  [Serializable]
  public class Positions {
    public string taskId;
    public int completedCount;
    public Transform positionTransform;
  }

  public List<Positions> positions;

  private bool conditionFailed;
  private DB_Task.TaskDataLoaded taskDataLoaded;
  private void Awake() {
    foreach (Positions position in positions) {
      // One handler per entry, so every load event runs them all; all leave together at destroy.
      taskDataLoaded += delegate (D_Task _task) {

        if (conditionFailed) {
          return;
        }

        if (_task.id == position.taskId) {
          if (_task.completed >= position.completedCount) {
            if (position.positionTransform != null) {
              transform.position = position.positionTransform.position;
              transform.eulerAngles = position.positionTransform.eulerAngles;
            }
          } else {
            conditionFailed = true;
          }
        }
      };
    }
    DB_Task.OnTaskDataLoaded += taskDataLoaded;
  }

  private void OnDestroy() {
    DB_Task.OnTaskDataLoaded -= taskDataLoaded;
  }
}
