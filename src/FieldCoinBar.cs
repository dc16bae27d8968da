/*
 * Coin bar overlay that stays visible while at least one caller has shown it. Each
 * ShowFieldCoinBar restarts the Appear animation and increments openCount. Each HideFieldCoinBar
 * decrements the count and deactivates the object only at zero. The first instance to wake becomes
 * Instance, and every instance starts hidden.
 */
using UnityEngine;

public class FieldCoinBar : MonoBehaviour
{
    #region single tone
    public static FieldCoinBar Instance { get; private set; }
    #endregion

    #region Serialize Field
    [SerializeField] RectTransform coinBarRectTransform;
    [SerializeField] Animator coinBarAnim;
    [SerializeField] ParticleSystem coinBarStarbust;
    #endregion
    int openCount = 0;
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        gameObject.SetActive (false);
    }

    public void ShowFieldCoinBar ()
    {
        if (gameObject.activeInHierarchy == false)
        {
            gameObject.SetActive (true);
            coinBarAnim.Play ("Appear", 0, 0f);
        }
        else
        {
            coinBarAnim.Play ("Appear", 0, 0f);
        }
        openCount++;
    }

    public void HideFieldCoinBar ()
    {
        // A hide call made while the bar is inactive changes nothing, including the counter.
        if (gameObject.activeInHierarchy)
        {
            if(openCount > 0)
            {
                openCount--;
            }
            // Two shows and one hide leave openCount at 1, so the bar stays visible; the second
            // hide brings it to 0 and deactivates it.
            if(openCount <= 0)
            {
                gameObject.SetActive (false);
            }
            
        }
    }

    public void Wobble()
    {
        coinBarAnim.Play("Wobble");
    }

    public RectTransform GetCoinBarRectTransform()
    {
        return coinBarRectTransform;
    }

    public void PlayStarbust()
    {
        coinBarStarbust.Play ();
    }
}
