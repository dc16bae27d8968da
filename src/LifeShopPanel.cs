/*
 * Drives the life shop panel: BuyLife opens it in purchase mode when lives are below the slot
 * count, and otherwise in lives-full mode. A purchase costs 900 coins; it refuels lives, saves the
 * profile, closes the panel and flies one heart per missing life to the life bar. If the player
 * has too few coins, the IAP store opens instead. The show and hide coroutines swap the main UI
 * and coin bar, play the panel animations and set the home state once the clip length has passed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LifeShopPanel : MonoBehaviour
{
    #region single ton
    public static LifeShopPanel Instance { get; private set; }
    #endregion

    #region Serialize Field
    [SerializeField] GameObject mainUI;
    [SerializeField] GameObject shopPanelObj;
    [SerializeField] GameObject blocker;
    [SerializeField] Animator shopPanelAnim;

    [Header("Anim Clip")]
    [SerializeField] AnimationClip showPanelClip;
    [SerializeField] AnimationClip hidePanelClip;

    [Header("Text")]
    [SerializeField] Text itemTitle;
    [SerializeField] Text itemAmount;
    [SerializeField] Text itemPrice;

    [Header("Particle")]
    [SerializeField] GameObject buyButton;
    [SerializeField] GameObject timeRemainingText;
    [SerializeField] GameObject lifeFullText;
    [SerializeField] GameObject starGlowParticle;

    [Header("FlyingObject")]
    [SerializeField] RectTransform lifeBarIconRectTransform;
    [SerializeField] RectTransform lifeImageRectTransform;
    [SerializeField] Sprite lifeSprite;
    [SerializeField] ParticleSystem lifeBarStarbust;
    #endregion


    /// <summary>
    /// Set only by ShowBuyLifeShopPanel, so it stays 0 until that runs, and the lives-full view
    /// keeps the earlier value.
    /// </summary>
    int currentItemPrice = 0;
    void Awake()
    {
        if(!Instance)
        {
            Instance = this;
        }
    }

    public void BuyLife()
    {
        if (CurrentUser.main[ItemID.life] < CurrentUser.main[ItemID.lifeslot])
        {
            ShowBuyLifeShopPanel();
        }
        else
        {
            ShowLifeFullPanel(CurrentUser.main[ItemID.life]);
        }
    }

    public void BuyButtonOnClick()
    {
        if (CurrentUser.main[ItemID.coin] >= currentItemPrice)
        {
            CurrentUser.main[ItemID.coin] = CurrentUser.main[ItemID.coin] - currentItemPrice;
            // Computed before Refuel runs; with 2 lives in 5 slots, 3 hearts fly.
            int missingLives = CurrentUser.main[ItemID.lifeslot] - CurrentUser.main[ItemID.life];
            CurrentUser.main.lifeSystem.Refuel();
            UserUtils.WriteProfileOnDevice(CurrentUser.main);
            AudioAssistant.Instance.PlayPurchase();
            HideShopPanel();

            // Subscribed before the flight starts and removed by FlyHeart after 1.5 seconds, so
            // the handler stays attached only for that window.
            FlyingObjectPool.Instance.OnAllReach += OnHeartReach;
            StartCoroutine(FlyHeart(missingLives));
        }
        else
        {
            IapStore.Instance.OpenStore();
        }
    }
    IEnumerator FlyHeart(int _missingLives)
    {
        FlyingObjectPool.Instance.Fly(lifeImageRectTransform.position, lifeBarIconRectTransform.position, _missingLives, new Vector2(120, 120), new[] { lifeSprite }, false);
        yield return new WaitForSeconds(1.5f);
        FlyingObjectPool.Instance.OnAllReach -= OnHeartReach;
    }
    void OnHeartReach()
    {
        if (AudioAssistant.Instance)
            AudioAssistant.Instance.PlayStarBarBust();
        ItemCounter.RefreshAll();
        lifeBarStarbust.Play();
        FieldStarBar.Instance.Wobble();

    }

    public void ShowBuyLifeShopPanel()
    {
        // The price is fixed at 900, both in the label and in the value BuyButtonOnClick checks.
        itemPrice.text = "900";
        currentItemPrice = 900;
        itemAmount.text = CurrentUser.main[ItemID.life].ToString();
        itemTitle.text = "Life Remaining";
        buyButton.SetActive(true);
        timeRemainingText.SetActive(true);
        starGlowParticle.SetActive(false);
        lifeFullText.SetActive(false);

        StartCoroutine(ShowShopPanelCorou());
    }

    public void ShowLifeFullPanel(int _currentLife)
    {
        itemAmount.text = _currentLife.ToString();
        itemTitle.text = "You Have Full Lives!";
        buyButton.SetActive(false);
        timeRemainingText.SetActive(false);
        starGlowParticle.SetActive(true);
        lifeFullText.SetActive(true);

        StartCoroutine(ShowShopPanelCorou());
    }

    public void HideShopPanel()
    {
        StartCoroutine(HideShopPanelCorou());
    }

    IEnumerator ShowShopPanelCorou()
    {
        mainUI.SetActive(false);
        CoinBar.Instance.ShowCoinBar();
        shopPanelObj.SetActive(true);
        shopPanelAnim.Play("Show");
        AudioAssistant.Instance.PlayMenuOpen();
        // The blocker is cleared and the state set to Standby only after the show clip's length
        // has passed.
        yield return new WaitForSeconds(showPanelClip.length);
        blocker.SetActive(false);
        C_HomeState.ChangeHomeState(C_HomeState.HomeState.Standby);
    }
    IEnumerator HideShopPanelCorou()
    {
        mainUI.SetActive(true);
        CoinBar.Instance.HideCoinBar();
        // The blocker comes back on as hiding starts, and the panel object is deactivated only
        // after the hide clip's length so the Hide animation can play.
        blocker.SetActive(true);
        shopPanelAnim.Play("Hide");
        AudioAssistant.Instance.PlayMenuClose();
        yield return new WaitForSeconds(hidePanelClip.length);
        shopPanelObj.SetActive(false);
        C_HomeState.ChangeHomeState(C_HomeState.HomeState.Home);
    }
}
