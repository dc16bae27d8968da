/*
 * Launches a batch of idle icons from a fixed list toward one destination and reports their
 * arrivals. Each Fly or FlyBezier overload walks the list and starts every inactive icon until the
 * requested amount is used up, giving each a random duration. Each icon gets a callback that
 * raises OnReach and counts down a local total shared by that batch's closures. When the count
 * reaches zero OnAllReach fires, so every batch keeps its own counter.
 */
using System.Collections.Generic;
using UnityEngine;

public class FieldFlyingObjectPool : MonoBehaviour
{

    [SerializeField]
    private Sprite temp;
    [SerializeField]
    private bool testing;
    [SerializeField]
    private List<FieldFlyingObject> flyingObjects = new List<FieldFlyingObject>();
    public static FieldFlyingObjectPool Instance { get; private set; }
    public delegate void OnObjectReach();
    public delegate void OnAllObjectReach();
    public event OnObjectReach OnReach;
    public event OnAllObjectReach OnAllReach;

    private void Awake()
    {
        // The first instance to wake becomes Instance; later ones leave it unchanged.
        if (!Instance)
        {
            Instance = this;
        }
    }

    public void Fly(Vector3 _origin, Vector3 _destination, int _amount, Vector2 _size, Sprite[] sprites, bool _spin = false)
    {
        // total starts at the requested amount; after the loop it is cut to the number launched,
        // so OnAllReach fires even when fewer idle icons existed.
        int total = _amount;
        for (int i = 0; i < flyingObjects.Count; i++)
        {
            // An icon is busy while its object is active, since it deactivates itself on arrival;
            // active icons are skipped rather than restarted.
            if (flyingObjects[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            flyingObjects[i].Fly(_origin, _destination, UnityEngine.Random.Range(.4f, 1.1f), _size, sprites, _spin, () => {
                OnReach?.Invoke();
                // The lambda captures total, so this ref changes the same variable that the final
                // subtraction adjusts. Callbacks run in a later frame because the movement
                // coroutine yields at least once, so by then the count has already been corrected.
                CheckIfAllReach(ref total);
            });
            _amount -= 1;
            if (_amount <= 0)
            {
                break;
            }
        }
        // Example: an amount of 5 with 3 idle icons launches 3, leaving _amount at 2 and total at
        // 3, so the third arrival fires OnAllReach. With no idle icons total becomes 0 and no
        // callback ever runs, so OnAllReach never fires.
        total -= _amount;
    }

    public void Fly(Vector3 _origin, Vector3 _destination, int _amount, Vector2 _size, Sprite sprite, bool _spin = false)
    {
        int total = _amount;
        for (int i = 0; i < flyingObjects.Count; i++)
        {
            if (flyingObjects[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            flyingObjects[i].Fly(_origin, _destination, UnityEngine.Random.Range(.4f, 1.1f), _size, sprite, _spin, () => {
                OnReach?.Invoke();
                CheckIfAllReach(ref total);
            });
            _amount -= 1;
            if (_amount <= 0)
            {
                break;
            }
        }
        total -= _amount;
    }

    public void FlyBezier(Vector3 _origin, Vector3 _destination, int _amount, Vector2 _size, Sprite[] sprites, bool _spin = false)
    {
        int total = _amount;
        for (int i = 0; i < flyingObjects.Count; i++)
        {
            if (flyingObjects[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            flyingObjects[i].FlyBezier(_origin, _destination, UnityEngine.Random.Range(.6f, 1.1f), _size, sprites, _spin, () => {
                OnReach?.Invoke();
                CheckIfAllReach(ref total);
            });
            _amount -= 1;
            if (_amount <= 0)
            {
                break;
            }
        }
        total -= _amount;
    }

    public void FlyBezier(Vector3 _origin, Vector3 _destination, int _amount, Vector2 _size, Sprite sprite, bool _spin = false)
    {
        int total = _amount;
        for (int i = 0; i < flyingObjects.Count; i++)
        {
            if (flyingObjects[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            flyingObjects[i].FlyBezier(_origin, _destination, UnityEngine.Random.Range(.6f, 1.1f), _size, sprite, _spin, () => {
                OnReach?.Invoke();
                CheckIfAllReach(ref total);
            });
            _amount -= 1;
            if (_amount <= 0)
            {
                break;
            }
        }
        total -= _amount;
    }

    /// <summary>
    /// Called once per arrival; it fires OnAllReach when the batch counter drops to zero or below.
    /// </summary>
    private void CheckIfAllReach(ref int _total)
    {
        _total -= 1;
        if(_total <= 0)
        {
            OnAllReach?.Invoke();
        }
    }
}
