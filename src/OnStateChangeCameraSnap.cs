using System.Collections;
using UnityEngine;

public class OnStateChangeCameraSnap : MonoBehaviour {
  public MeowCats_ralledor.SmoothFollow smoothFollow;

  private void OnEnable() {
    C_HomeState.OnHomeStateChanged += Snap;
  }

  private void OnDisable() {
    C_HomeState.OnHomeStateChanged -= Snap;
  }

  /// <summary>
  /// Enabling the follow for one frame jumps the camera into place, then hands control back;
  /// leaving the Home state cancels a pending snap and switches the follow off.
  /// </summary>
  private void Snap(C_HomeState.HomeState _state) {
    if (_state == C_HomeState.HomeState.Home) {
      StartCoroutine(SnapCoroutine());
    } else {
      StopAllCoroutines();
      smoothFollow.enabled = false;
    }
  }

  private IEnumerator SnapCoroutine() {
    smoothFollow.enabled = true;
    yield return new WaitForEndOfFrame();
    smoothFollow.enabled = false;
  }
}
