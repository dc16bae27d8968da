/*
 * Fills one row of the task list from a D_Task and spends stars to complete its next part.
 * Initialise shows the icon, the description and a cost sprite for the next part; tasks with
 * several parts also get progress slots with ticks and a completed/total count. CompleteQuest
 * checks the star balance, then the coroutine flies stars to the button, waits, deducts them,
 * advances and saves the task, and starts the cut scene for the part just finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class QuestListing : MonoBehaviour {
  [SerializeField] private Image questIcon;
  [SerializeField] private Text questTitle;
  [SerializeField] private Image questCost;
  [SerializeField] private Sprite[] doItSprites;

  [SerializeField] private GameObject[] questProgressionObj;
  [SerializeField] private GameObject[] tickObj;
  [SerializeField] private Text questProgressionText;

  [SerializeField] private Sprite starIcon;
  [SerializeField] private RectTransform completeButtonRect;
  [SerializeField] private ParticleSystem starBurst;

  [SerializeField] private AudioSource audioSource;
  [SerializeField] private AudioClip starOut;
  [SerializeField] private AudioClip starIn;

  private D_Task questRef;
  public void Initialise(D_Task _questRef) {
    questRef = _questRef;
    questIcon.sprite = questRef.icon;
    questTitle.text = SpecialNames.ReplaceSpecialName(questRef.description);

    int partCount = questRef.starCosts.Length;
    if (questRef.completed < partCount) {
      int cost = questRef.starCosts[questRef.completed];
      // Cost sprites are indexed from a cost of one, so a cost of 3 uses doItSprites[2]; a cost
      // beyond the array only logs an error and keeps the old sprite.
      if (cost - 1 < doItSprites.Length) {
        questCost.sprite = doItSprites[cost - 1];
      } else {
        Debug.LogError(string.Format("<color=red>Quest listing no sprite for</color> <color=blue>{0}</color> <color=red>costs</color>.", cost));
      }
    }

    foreach (GameObject obj in questProgressionObj) {
      obj.SetActive(false);
    }
    questProgressionText.gameObject.SetActive(false);

    if (partCount > 1) {
      for (int i = 0; i < tickObj.Length; i++) {
        if (i < partCount) {
          questProgressionObj[i].SetActive(true);
        }

        // Ticks mark parts already done: with completed at 2, slots 0 and 1 are ticked and a
        // three-part task reads 2/3.
        if (questRef.completed > i) {
          tickObj[i].SetActive(true);
        } else {
          tickObj[i].SetActive(false);
        }
      }

      questProgressionText.gameObject.SetActive(true);
      questProgressionText.text = string.Format("{0}/{1}", questRef.completed, partCount);
    }
  }

  public void CompleteQuest() {
    // A task reported as fully completed is reset to part zero before its cost is read.
    if (questRef.FullCompleted) {
      questRef.completed = 0;
    }

    if (questRef.starCosts[questRef.completed] <= C_Currency.Instance.Stars) {
      StartCoroutine(CompleteQuestCorou());
    } else {
      InfoPanel.Instance.ShowInfoPanel("Out of Stars!", "Not enough stars to complete this task! Complete another level to get a star.", "Ok", string.Empty, false, starIcon, -1);
    }
  }

  private void PlayParticle() {
    starBurst.Play();
    if (!AudioAssistant.Instance.isSfxMute) {
      audioSource.PlayOneShot(starIn);
    }
    // The handler removes itself, so it runs once for this flight.
    FlyingObjectPool.Instance.OnAllReach -= PlayParticle;
  }

  private IEnumerator CompleteQuestCorou() {
    FlyingObjectPool.Instance.FlyBezier(
                C_Task.Instance.starUiRect.position,
                completeButtonRect.position,
                questRef.starCosts[questRef.completed],
                new Vector2(150, 150),
                starIcon,
                true);
    FlyingObjectPool.Instance.OnAllReach += PlayParticle;
    if (!AudioAssistant.Instance.isSfxMute) {
      audioSource.PlayOneShot(starOut);
    }

    C_Task.Instance.DisableCloseFunction();

    yield return new WaitForSeconds(1.5f);

    C_Task.Instance.DisableRaycast();
    C_Task.Instance.HideTaskListings();
    C_Task.Instance.EnableCloseFunction();

    C_Currency.Instance.Stars -= questRef.starCosts[questRef.completed];

    questRef.completed++;

    DB_Task.Instance.SaveTaskState();

    int partCount = questRef.starCosts.Length;
    // Multi-part tasks name their cut scene by part number after the increment, so finishing the
    // first part of task A starts A_1; single-part tasks use the bare id.
    string cutSceneId = questRef.id + (partCount != 1 ? "_" + questRef.completed : string.Empty);

    C_CutScene.Instance.StartCutScene(cutSceneId);
  }
}
