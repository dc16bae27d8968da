/*
 * Sets this object's active state when C_HomeState changes to the chosen state; other states
 * change nothing.
 */
using UnityEngine;

public class ToggleByTownState : MonoBehaviour
{
    public C_HomeState.HomeState homeState;

    public bool objectState;

    void OnEnable()
    {
        C_HomeState.OnHomeStateChanged += Toggle;
    }

    void OnDisable()
    {
        C_HomeState.OnHomeStateChanged -= Toggle;
    }

    private void Toggle(C_HomeState.HomeState _homeState)
    {
        if (_homeState == homeState)
        {
            // Hiding runs OnDisable, which unsubscribes, so hidden objects ignore later changes.
            gameObject.SetActive(objectState);
        }
    }
}
