/*
 * Groups model objects that are shown or hidden together, and caches each model's Animator at
 * Awake.
 */
using UnityEngine;

public class UnlockableItemModelHolder : MonoBehaviour
{
    [SerializeField]
    private GameObject[] models;

    private Animator[] modelAnimators;

    private void Awake()
    {
        modelAnimators = new Animator[models.Length];
        for (int i = 0; i < models.Length; i++)
        {
            // Models without an Animator leave a null entry.
            modelAnimators[i] = models[i].GetComponent<Animator>();
        }
    }

    public void ToggleAllModelActiveState(bool _state)
    {
        foreach (GameObject model in models)
        {
            model.SetActive(_state);
        }
    }
}
