/*
 * Tracks which single-use booster the player picks before a level. Other panels fill
 * boosterHighlights through the static main reference. HighlightBooster toggles one entry and
 * writes the choice into SessionInfo.current. StartLevel hides the holder and flags the session as
 * having finished booster selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoosterMenu : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake without a check, so the most recently awakened menu replaces any earlier
    /// one.
    /// </summary>
    public static BoosterMenu main;

    [SerializeField]
    private GameObject boosterCatRescueHolder;
    public Button boosterMenuCloseButton;
    public List<GameObject> boosterHighlights = new List<GameObject>();
    /// <summary>
    /// Index into boosterHighlights of the active choice; -1 means nothing is selected.
    /// </summary>
    private int selectedIndex = -1;

    private void Awake()
    {
        main = this;
    }

    private void OnEnable()
    {
        // Every enable starts with no highlight marked as selected, so the first click on any
        // highlight selects it.
        selectedIndex = -1;
    }

    public void StartLevel()
    {
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayPlayButton();
        }

        boosterCatRescueHolder.SetActive(false);

        SessionInfo.current.boosterSelected = true;
    }

    /// <summary>
    /// Clicking the selected highlight again deselects it: with selectedIndex 1, clicking entry 1
    /// sets mBooster to null and the index to -1. Every other entry is switched off. An object not
    /// in the list turns all highlights off but keeps the index and session booster.
    /// </summary>
    public void HighlightBooster(GameObject _highlight, IBooster _selectedBooster)
    {
        for(int i = 0; i < boosterHighlights.Count; i++)
        {
            if(_highlight == boosterHighlights[i])
            {
                if (selectedIndex != i)
                {
                    SessionInfo.current.mBooster = _selectedBooster;
                    boosterHighlights[i].SetActive(true);
                    selectedIndex = i;
                } else
                {
                    SessionInfo.current.mBooster = null;
                    boosterHighlights[i].SetActive(false);
                    selectedIndex = -1;
                }
            } else
            {
                boosterHighlights[i].SetActive(false);
            }
        }
    }
}
