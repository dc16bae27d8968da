/*
 * Singleton coin bar that is shown and hidden by other panels, kept open by a count of outstanding
 * ShowCoinBar calls. It hides its own GameObject in Awake, and it plays animator states and a
 * particle burst when rewards arrive.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinBar : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance to run Awake; later instances leave it unchanged.
    /// </summary>
    public static CoinBar Instance { get; private set; }

    [SerializeField] private RectTransform coinBarRectTransform;
    [SerializeField] private Animator coinBarAnim;
    [SerializeField] private ParticleSystem coinBarStarbust;

    /// <summary>
    /// Counts ShowCoinBar calls not yet matched by HideCoinBar. For example, two shows and one hide
    /// leave it at 1, so the bar stays visible.
    /// </summary>
    private int openCount = 0;

    void Awake()
    {
        if(Instance==null)
        {
            Instance = this;
        }
        // The bar starts hidden until some caller runs ShowCoinBar.
        gameObject.SetActive(false);
    }

    public void ShowCoinBar()
    {
        if(!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
            coinBarAnim.Play("Appear", 0, 0f);
        }
        else
        {
            coinBarAnim.Play("Appear", 0, 0f);
        }
        openCount++;
    }

    /// <summary>
    /// Only the call that brings the count to zero deactivates the bar; the guard keeps extra hides
    /// from driving the count negative.
    /// </summary>
    public void HideCoinBar()
    {
        if(gameObject.activeInHierarchy)
        {
            if(openCount>0)
            {
                openCount--;
            }

            if(openCount<=0)
            {
                gameObject.SetActive(false);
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
        coinBarStarbust.Play();
    }
}
