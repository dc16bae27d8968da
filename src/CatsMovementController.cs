using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

// script to control how the cats move around in home scene
// basically teleport cat to random positoon and go to another random position
public class CatsMovementController : MonoBehaviour
{
    /// <summary>
    /// A spot is either free in openPositions or held by exactly one cat in closePositions, never
    /// both.
    /// </summary>
    [SerializeField] private List<Transform> openPositions      =   null;
    [SerializeField] private List<Transform> closePositions     =   null;

    [SerializeField] private NavMeshAgent[] cats                =   null;

    private int currentCatIndex     =   0;
    private float timer             =   0f;
    private float shortTimer        =   12f;
    private float longTimer         =   48f;
    private bool runTimer           =   true;

    private void OnEnable()
    {
        // Applies the current state immediately, since the event only reports later changes.
        Toggle(C_HomeState.CurrentState);
        C_HomeState.OnHomeStateChanged += Toggle;
    }

    private void OnDisable()
    {
        C_HomeState.OnHomeStateChanged -= Toggle;
    }

    private void Awake()
    {
        // initialisation
        for (int i = 0; i < cats.Length; i++)
        {
            // Pads the list with one empty slot per cat so that closePositions[i] lines up with
            // cats[i].
            closePositions.Add(null);
        }
    }

    private void Start()
    {
        SetupCatPosition();
    }

    private void Update()
    {
        if (!runTimer)
        {
            return;
        }

        // Each cat gets a 12s turn in order, then all idle for 48s before the cycle starts over.
        // An inactive cat still uses up its 12s turn.
        timer += Time.deltaTime;

        if(currentCatIndex != cats.Length)
        {
            // after a cat is teleported into a position
            // wait for sometime while playing idle before moving
            // continue until all cats have idle around
            // then wait for a longer time
            if (timer >= shortTimer)
            {
                ChangeCurrentCatPosition();
                currentCatIndex++;
                timer = 0;
            }
        }
        else
        {
            if (timer >= longTimer)
            {
                // after all cats idling around for some time
                // start moving the cats again one after another
                currentCatIndex = 0;
                timer = 0;
            }
        }
    }

    private void SetupCatPosition()
    {
        for (int i = 0; i < cats.Length; i++)
        {
            if (!cats[i].gameObject.activeInHierarchy)
            {
                continue;
            }

            // Taken spots are removed, so no two cats start on the same spot. There must be at
            // least as many spots as active cats, otherwise Random.Range returns 0 on an empty
            // list and indexing fails.
            int index = Random.Range(0, openPositions.Count);
            cats[i].Warp(openPositions[index].position);
            closePositions[i] = openPositions[index];
            openPositions.RemoveAt(index);
        }
    }

    private void ChangeCurrentCatPosition()
    {
        if (!cats[currentCatIndex].gameObject.activeInHierarchy)
        {
            return;
        }

        // The new spot is picked before the old one is returned to the pool, so the cat never
        // picks the spot it is standing on, and stays put while no other spot is free.
        if (openPositions.Count == 0)
        {
            return;
        }
        int index = Random.Range(0, openPositions.Count);
        cats[currentCatIndex].SetDestination(openPositions[index].position);
        if (closePositions[currentCatIndex] != null)
        {
            openPositions.Add(closePositions[currentCatIndex]);
        }
        closePositions[currentCatIndex] = openPositions[index];
        openPositions.RemoveAt(index);
    }

    private void Toggle(C_HomeState.HomeState _homeState)
    {
        switch (_homeState)
        {
            case C_HomeState.HomeState.Home:
                runTimer = true;
                break;
            case C_HomeState.HomeState.Standby:
                runTimer = false;
                break;
            // Any other state leaves the timer as it was.
            default:
                break;
        }
    }
}
