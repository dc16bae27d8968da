/*
 * Launches batches of icons from a fixed list of FlyingObject instances and reports when they
 * arrive. Each Fly or FlyBezier call walks the list and starts up to _amount icons that are
 * inactive. Each icon gets a callback that raises OnReach and decrements a counter local to that
 * call; when the counter hits zero, OnAllReach is raised once for the batch. Every call has its
 * own captured counter, so overlapping batches are counted separately. The static Instance exposes
 * the first pool that wakes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlyingObjectPool : MonoBehaviour {
    public static FlyingObjectPool Instance { get; private set; }
    private void Awake() {
        // Only the first pool to run Awake becomes Instance. Later pools are reachable only
        // through their own references.
        if (!Instance) {
            Instance = this;
        }
    }

    [SerializeField] Sprite temp = default;
    [SerializeField] List<FlyingObject> flyingObjects = new List<FlyingObject>();

    [SerializeField] bool testing = default;

    private void Update() {
        // Test hook: with testing on, pressing A sends one spinning temp icon along a Bezier curve
        // from this object to the coin bar.
        if (Input.GetKeyDown(KeyCode.A) && testing) {
            int rand = UnityEngine.Random.Range(0, 2);
            if (rand == 0) {
                FlyBezier(gameObject.GetComponent<RectTransform>().position, CoinBar.Instance.GetCoinBarRectTransform().position, 1, new Vector2(150, 150), temp, true);
            }
            if (rand == 1) {
                FlyBezier(gameObject.GetComponent<RectTransform>().position, CoinBar.Instance.GetCoinBarRectTransform().position, 1, new Vector2(150, 150), temp, true);
            }
        }
    }

    #region Normal Fly
    public void Fly(Vector3 _origin, Vector3 _destination, int _amount, Vector2 _size, Sprite[] sprites, bool _spin = false) {
        int total = _amount;
        for (int i = 0; i < flyingObjects.Count; i++) {
            // Busy icons are skipped. If fewer than _amount are free, fewer fly, and total is cut
            // to that number after the loop, so OnAllReach still fires for that batch.
            if (flyingObjects[i].gameObject.activeInHierarchy) continue;
            // Durations are drawn per icon from 0.4 to 1.1 seconds, so a batch arrives staggered
            // and OnReach fires several times over that span.
            flyingObjects[i].Fly(_origin, _destination, UnityEngine.Random.Range(0.4f, 1.1f), _size, sprites, _spin, () => {
                if (OnReach != null) {
                    OnReach();
                }
                CheckIfAllReach(ref total);
            });
            _amount--;
            if (_amount <= 0) break;
        }
        // Example: _amount 20 with 12 free icons leaves _amount at 8, so total becomes 12 and the
        // twelfth arrival raises OnAllReach. If no icon is free, total becomes 0 but no callback
        // exists, so OnAllReach is not raised.
        total -= _amount;
    }

    public void Fly(Vector3 _origin, Vector3 _destination, int _amount, Vector2 _size, Sprite sprite, bool _spin = false) {
        int total = _amount;
        for (int i = 0; i < flyingObjects.Count; i++) {
            if (flyingObjects[i].gameObject.activeInHierarchy) continue;
            flyingObjects[i].Fly(_origin, _destination, UnityEngine.Random.Range(0.4f, 1.1f), _size, sprite, _spin, () => {
                if (OnReach != null) {
                    OnReach();
                }
                CheckIfAllReach(ref total);
            });
            _amount--;
            if (_amount <= 0) break;
        }
        total -= _amount;
    }
    #endregion

    #region Bezier Fly
    public void FlyBezier(Vector3 _origin, Vector3 _destination, int _amount, Vector2 _size, Sprite[] sprites, bool _spin = false) {
        int total = _amount;
        for (int i = 0; i < flyingObjects.Count; i++) {
            if (flyingObjects[i].gameObject.activeInHierarchy) continue;
            // The Bezier variants draw durations from 0.6 to 1.1 seconds instead.
            flyingObjects[i].FlyBezier(_origin, _destination, UnityEngine.Random.Range(0.6f, 1.1f), _size, sprites, _spin, () => {
                if (OnReach != null) {
                    OnReach();
                }
                CheckIfAllReach(ref total);
            });
            _amount--;
            if (_amount <= 0) break;
        }
        total -= _amount;
    }

    public void FlyBezier(Vector3 _origin, Vector3 _destination, int _amount, Vector2 _size, Sprite sprite, bool _spin = false) {
        int total = _amount;
        for (int i = 0; i < flyingObjects.Count; i++) {
            if (flyingObjects[i].gameObject.activeInHierarchy) continue;
            flyingObjects[i].FlyBezier(_origin, _destination, UnityEngine.Random.Range(0.6f, 1.1f), _size, sprite, _spin, () => {
                if (OnReach != null) {
                    OnReach();
                }
                CheckIfAllReach(ref total);
            });
            _amount--;
            if (_amount <= 0) break;
        }
        total -= _amount;
    }
    #endregion

    /// <summary>
    /// _total is the calling batch's captured counter, so each arrival shortens only its own batch.
    /// The arrival that brings the counter to zero fires OnAllReach.
    /// </summary>
    void CheckIfAllReach(ref int _total) {
        _total--;
        if (_total <= 0 && OnAllReach != null) {
            OnAllReach();
        }
    }
    public delegate void OnObjectReach();
    /// <summary>
    /// Raised once per icon on arrival, after that icon has already been deactivated.
    /// </summary>
    public event OnObjectReach OnReach = default;

    public delegate void OnAllObjectReach();
    /// <summary>
    /// Subscribers stay attached across batches unless they remove themselves.
    /// </summary>
    public event OnAllObjectReach OnAllReach = default;
}
