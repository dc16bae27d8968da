/*
 * Hides this object at start while saved rescue progress is below rescueIndex.
 */
using UnityEngine;


public class UnlockByRescueEvent : MonoBehaviour
{
    public int rescueIndex;

    void Start()
    {
        if (PlayerPrefs.GetInt("CURRENT_RESCUE_INDEX", 0) < rescueIndex)
        {
            gameObject.SetActive(false);
        }
    }
}
