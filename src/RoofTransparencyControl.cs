/*
 * Hides the roof meshes while the character's collider is inside this trigger and shows them again
 * on exit, by switching their GameObjects off and on. The two coroutines instead fade every roof
 * material's alpha by fadeSpeed per second, ending hidden or fully opaque.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoofTransparencyControl : MonoBehaviour {
  public float fadeSpeed = 0.75f;
  public CapsuleCollider betty;
  public MeshRenderer[] roofRenderers;

  Coroutine transitionCorou;

  private void OnTriggerEnter(Collider other) {
    // Only the collider assigned to betty counts; other objects entering the trigger are ignored.
    if (other.gameObject == betty.gameObject) {
      if (transitionCorou != null) {
        StopCoroutine(transitionCorou);
      }
      foreach (MeshRenderer renderer in roofRenderers) {
        renderer.gameObject.SetActive(false);
      }
    }
  }

  private void OnTriggerExit(Collider other) {
    if (other.gameObject == betty.gameObject) {
      if (transitionCorou != null) {
        StopCoroutine(transitionCorou);
      }
      foreach (MeshRenderer renderer in roofRenderers) {
        renderer.gameObject.SetActive(true);
      }
    }
  }

  private IEnumerator FadeOutCorou() {
    bool fadeComplete = false;
    while (!fadeComplete) {
      fadeComplete = true;

      foreach (MeshRenderer renderer in roofRenderers) {
        Color currentColor = renderer.material.color;
        // Each frame takes fadeSpeed * deltaTime off alpha and resets RGB to white; at 0.75 a full
        // fade lasts about 1.33 s, and the loop ends only when every renderer is at or below zero.
        renderer.material.color = new Color(1f, 1f, 1f, currentColor.a -= (fadeSpeed * Time.deltaTime));

        if (renderer.material.color.a > 0f) {
          fadeComplete = false;
        }
      }

      yield return null;
    }

    foreach (MeshRenderer renderer in roofRenderers) {
      renderer.gameObject.SetActive(false);
    }
  }

  private IEnumerator FadeInCorou() {
    bool fadeComplete = false;
    foreach (MeshRenderer renderer in roofRenderers) {
      renderer.gameObject.SetActive(true);
    }

    while (!fadeComplete) {
      fadeComplete = true;

      foreach (MeshRenderer renderer in roofRenderers) {
        Color currentColor = renderer.material.color;
        renderer.material.color = new Color(1f, 1f, 1f, currentColor.a += (fadeSpeed * Time.deltaTime));

        if (renderer.material.color.a < 1f) {
          fadeComplete = false;
        }
      }

      yield return null;
    }
  }
}
