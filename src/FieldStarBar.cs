/*
 * Star bar overlay with the same reference-counted show and hide as the coin bar. Each show
 * increments openCount and replays Appear from the start. Each hide decrements the count and
 * deactivates the bar only at zero, and a hide made while the bar is inactive does nothing.
 */
using UnityEngine;

public class FieldStarBar : MonoBehaviour
{
    #region single tone
    public static FieldStarBar Instance { get; private set; }
    #endregion

    #region Serialize Field
    [SerializeField] Animator starBarAnim;
    #endregion
    int openCount = 0;
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        // Even a duplicate instance is deactivated here; only the first one is registered as
        // Instance.
        gameObject.SetActive(false);
    }

    public void ShowFieldStarBar()
    {
        if (gameObject.activeInHierarchy == false)
        {
            gameObject.SetActive(true);
            starBarAnim.Play("Appear", 0, 0f);
        }
        else
        {
            starBarAnim.Play("Appear", 0, 0f);
        }
        openCount++;
    }

    public void HideFieldStarBar()
    {
        if (gameObject.activeInHierarchy)
        {
            if (openCount > 0)
            {
                openCount--;
            }
            if (openCount <= 0)
            {
                gameObject.SetActive(false);
            }

        }
    }

    public void Wobble()
    {
        starBarAnim.Play("Wobble");
    }
}
