/*
 * Opens and closes the cat renaming panel with animations, showing only listings whose cat is
 * unlocked. Open proceeds only when the S2_OpenTheDoor task is fully completed or a saved rescue
 * index is above zero; otherwise an info panel says there are no cats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RenameCatPanel : MonoBehaviour {
  [SerializeField] private GameObject panelObj;
  [SerializeField] private GameObject blocker;

  [SerializeField] private Animator panelAnim;
  [SerializeField] private AnimationClip showPanelClip;
  [SerializeField] private AnimationClip hidePanelClip;
  [SerializeField] private Sprite catIcon;

  public List<CatRenameListing> listings;

  private IEnumerator ShowPanelCorou() {
    foreach (CatRenameListing listing in listings) {
      listing.gameObject.SetActive(listing.CatUnlocked);
    }

    panelObj.SetActive(true);
    panelAnim.Play("Show");
    AudioAssistant.Instance.PlayMenuOpen();

    // The blocker is switched off only after the show clip's length has passed; hiding turns it
    // back on before its own animation starts.
    yield return new WaitForSeconds(showPanelClip.length);

    blocker.SetActive(false);
  }

  private IEnumerator HidePanelCorou() {
    blocker.SetActive(true);
    panelAnim.Play("Hide");
    AudioAssistant.Instance.PlayMenuClose();

    yield return new WaitForSeconds(hidePanelClip.length);

    panelObj.SetActive(false);
  }

  public void Open() {
    if(DB_Task.Instance.GetTask("S2_OpenTheDoor").FullCompleted || PlayerPrefs.GetInt("CURRENT_RESCUE_INDEX",0) > 0) {
      StartCoroutine(ShowPanelCorou());
    } else {
      InfoPanel.Instance.ShowInfoPanel("No Cats!", "There are no cats yet!", "Ok", string.Empty, false, catIcon, -1);
    }
  }

  public void Close() {
    StartCoroutine(HidePanelCorou());
  }
}
