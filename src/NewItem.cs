/*
 * Swaps a set of old objects for new ones when Unlock is called, playing an optional particle at
 * each object that changes. Start drops null entries from both lists and registers the instance
 * under its cutSceneId in the shared static dictionary, so callers can find all items tied to one
 * cut scene; OnDestroy takes it out again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewItem : MonoBehaviour {
  [SerializeField] private string cutSceneId;

  [SerializeField] private List<GameObject> oldItemObjs;
  [SerializeField] private List<GameObject> newItemObjs;
  [SerializeField] private ParticleSystem particle;
  [SerializeField] private bool delayNewItemEnable;

  /// <summary>
  /// Static; each Start appends, even for the same id, and OnDestroy removes the entry again.
  /// </summary>
  public static Dictionary<string, List<NewItem>> newItemsByCutSceneId = new Dictionary<string, List<NewItem>>();

  private void Start() {
    for (int i = 0; i < newItemObjs.Count; i++) {
      if (newItemObjs[i] == null) {
        newItemObjs.RemoveAt(i);
        // Stepping the index back after RemoveAt keeps the element that slid into this slot from
        // being skipped.
        i--;
      }
    }
    for (int i = 0; i < oldItemObjs.Count; i++) {
      if (oldItemObjs[i] == null) {
        oldItemObjs.RemoveAt(i);
        i--;
      }
    }

    if (!newItemsByCutSceneId.ContainsKey(cutSceneId)) {
      List<NewItem> newItemList = new List<NewItem>();
      newItemList.Add(this);
      newItemsByCutSceneId.Add(cutSceneId, newItemList);
    } else {
      newItemsByCutSceneId[cutSceneId].Add(this);
    }
  }

  private void OnDestroy() {
    if (newItemsByCutSceneId.ContainsKey(cutSceneId)) {
      newItemsByCutSceneId[cutSceneId].Remove(this);
    }
  }

  public void Unlock() {
    StartCoroutine(UnlockCorou());
  }

  private IEnumerator UnlockCorou() {

    foreach (GameObject obj in oldItemObjs) {
      obj.SetActive(false);
      // With no new objects the particle marks where each old one vanished; otherwise it is played
      // only at the new ones.
      if (newItemObjs.Count == 0 && particle != null) {
        particle.transform.position = obj.transform.position;
        particle.Play();
      }
    }

    if (delayNewItemEnable) {
      yield return new WaitForSeconds(0.01f);
      yield return new WaitForEndOfFrame();
    }

    foreach (GameObject obj in newItemObjs) {
      obj.SetActive(true);
      if (particle != null) {
        particle.transform.position = obj.transform.position;
        particle.Play();
      }
    }
  }
}
