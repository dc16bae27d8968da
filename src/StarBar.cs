/*
 * Shows and hides a star bar by counting opens: each ShowStarBar call activates the bar and
 * restarts Appear, and the bar deactivates only after a matching number of HideStarBar calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarBar : MonoBehaviour
{
    [SerializeField] private Animator    starBarAnim;

    public static StarBar Instance { get; private set; }

    private int   openCount;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // The bar starts hidden until its first ShowStarBar call.
        gameObject.SetActive(false);
    }

    public void ShowStarBar()
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
            starBarAnim.Play("Appear", 0, 0.0f);
        }
        else
        {
            starBarAnim.Play("Appear", 0, 0.0f);
        }

        openCount++;
    }
    
    public void HideStarBar()
    {
        // A hide while inactive doesn't change openCount.
        if (gameObject.activeInHierarchy)
        {
            if(openCount>0)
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
