/*
 * Holds a float duration set in the Inspector, which can be read and changed through Duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutSceneDuration : MonoBehaviour
{
    [SerializeField]
    private float duration;

    public float Duration { get => duration; set => duration = value; }
}
