/*
 * Moves one UI icon from a start point to a target and then hides it. The path is either a
 * straight eased line or a quadratic Bezier curve. Each public Fly or FlyBezier call sets the
 * sprite, size, start position and spin flag, activates the object and starts a coroutine. That
 * coroutine waits for the movement to end, deactivates the object and then runs the optional reach
 * callback. While spin is set, Update turns the icon around its z axis.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class FlyingObject : MonoBehaviour {
    [SerializeField] Image icon = default;
    [SerializeField] RectTransform rectTransform = default;
    [SerializeField] float rotateSpeed = default;
    /// <summary>
    /// Read by Update each frame and set by every Fly call. Only the Bezier path clears it when a
    /// flight ends.
    /// </summary>
    bool spin = default;
    void Update() {
        if (spin) {
            // Adds rotateSpeed degrees per second to z and keeps x and y, so the icon spins flat
            // in the UI plane.
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z + rotateSpeed * Time.deltaTime);
        }
    }
    #region Normal Fly
    public void Fly(Vector3 _origin, Vector3 _destination, float _duration, Vector2 _size, Sprite[] _sprites, bool _spin = false, Action _reach = null) {
        spin = _spin;
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1 can
        // be picked. _sprites must hold at least one sprite.
        icon.sprite = _sprites[UnityEngine.Random.Range(0, _sprites.Length)];
        gameObject.GetComponent<RectTransform>().position = _origin;
        rectTransform.sizeDelta = _size;
        gameObject.SetActive(true);
        // The start point is read back from the RectTransform after being set. The coroutine
        // belongs to this object, so deactivating the object stops the flight.
        StartCoroutine(FlyCorou(gameObject.GetComponent<RectTransform>().position, _destination, _duration, _reach));
    }
    public void Fly(Vector3 _origin, Vector3 _destination, float _duration, Vector2 _size, Sprite _sprite, bool _spin = false, Action _reach = null) {
        spin = _spin;
        icon.sprite = _sprite;
        gameObject.GetComponent<RectTransform>().position = _origin;
        rectTransform.sizeDelta = _size;
        gameObject.SetActive(true);
        StartCoroutine(FlyCorou(gameObject.GetComponent<RectTransform>().position, _destination, _duration, _reach));
    }
    IEnumerator FlyCorou(Vector3 _initialPos, Vector3 _destination, float _duration, Action _reach = null) {
        yield return StartCoroutine(FlyToTarget(rectTransform, _initialPos, _destination, _duration));
        // Deactivation comes before the callback, so when _reach runs this icon already counts as
        // free for reuse.
        gameObject.SetActive(false);
        if (_reach != null) {
            _reach();
        }
    }
    IEnumerator FlyToTarget(RectTransform _rectTransform, Vector3 _origin, Vector3 _destination, float duration) {
        float i = 0;
        // i advances by deltaTime / duration. With duration 0.5, rate is 2 and i reaches 1 after
        // about half a second of frames.
        float rate = 1 / duration;
        while (i < 1) {
            i += Time.deltaTime * rate;
            // SmoothStep clamps i to 0..1 and eases in and out, so the last frame lands exactly on
            // the destination even if i passes 1. z keeps its current value.
            _rectTransform.position = new Vector3(Mathf.Lerp(_origin.x, _destination.x, Mathf.SmoothStep(0, 1, i)),
               Mathf.Lerp(_origin.y, _destination.y, Mathf.SmoothStep(0, 1, i)), _rectTransform.position.z);
            yield return null;
        }
    }
    #endregion
    #region Bezier Fly

    public void FlyBezier(Vector3 _origin, Vector3 _destination, float _duration, Vector2 _size, Sprite _sprite, bool _spin = false, Action _reach = null) {
        spin = _spin;
        icon.sprite = _sprite;
        gameObject.GetComponent<RectTransform>().position = _origin;
        rectTransform.sizeDelta = _size;
        gameObject.SetActive(true);
        StartCoroutine(FlyBezierCorou(gameObject.GetComponent<RectTransform>().position, _destination, _duration, _reach));
    }
    public void FlyBezier(Vector3 _origin, Vector3 _destination, float _duration, Vector2 _size, Sprite[] _sprites, bool _spin = false, Action _reach = null) {
        spin = _spin;
        icon.sprite = _sprites[UnityEngine.Random.Range(0, _sprites.Length)];
        gameObject.GetComponent<RectTransform>().position = _origin;
        rectTransform.sizeDelta = _size;
        gameObject.SetActive(true);
        StartCoroutine(FlyBezierCorou(gameObject.GetComponent<RectTransform>().position, _destination, _duration, _reach));
    }

    IEnumerator FlyBezierCorou(Vector3 _initialPos, Vector3 _destination, float _duration, Action _reach = null) {
        int rand = UnityEngine.Random.Range(0, 2);
        if (rand == 0) {
            // The control point is the midpoint pulled 1 unit down and 2.5 left, or (below) 2.5 up
            // and 1 right, so the curve bows to one of two random sides. Example: origin (0,0) and
            // destination (4,0) give control (-0.5,-1) here and (3,2.5) below.
            yield return StartCoroutine(FlyBezierToTarget(rectTransform, _initialPos, (_initialPos + _destination) * .5f + Vector3.down + Vector3.left * 2.5f, _destination, _duration));
        }
        if (rand == 1) {
            yield return StartCoroutine(FlyBezierToTarget(rectTransform, _initialPos, (_initialPos + _destination) * .5f + Vector3.up * 2.5f + Vector3.right, _destination, _duration));
        }
        gameObject.SetActive(false);
        // Only this path clears spin. FlyCorou leaves spin for the next Fly call to overwrite.
        spin = false;
        if (_reach != null) {
            _reach();
        }
    }

    IEnumerator FlyBezierToTarget(RectTransform _rectTransform, Vector3 _origin, Vector3 _midPos, Vector3 _destination, float duration) {
        float i = 0;
        float rate = 1 / duration;
        while (i < 1) {
            i += Time.deltaTime * rate;
            // Quadratic Bezier: B(i) = (1-i)^2 P0 + 2(1-i)i P1 + i^2 P2. With P0 (0,0), P1 (3,2.5)
            // and P2 (4,0), i = 0.5 gives 0.5*(3,2.5) + 0.25*(4,0) = (2.5,1.25). Here z follows
            // the curve, unlike on the straight path.
            _rectTransform.position = Mathf.Pow(1 - i, 2) * _origin + 2 * (1 - i) * i * _midPos + Mathf.Pow(i, 2) * _destination;
            yield return null;
        }
    }
    #endregion
}
