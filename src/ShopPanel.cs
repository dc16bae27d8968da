/*
 * Runs a single-item purchase dialog. ShowShopPanel stores the item, price and amount in fields,
 * fills the labels and animates the panel in. BuyButtonOnClick reads those fields, so it relies on
 * ShowShopPanel having run first. If the user has enough coins, it deducts the price, grants the
 * item, saves the profile, refreshes the counters and hides the panel. Otherwise it opens the
 * in-app store. Showing the panel calls the coin and star bars' Show methods, and hiding it calls
 * their Hide methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : MonoBehaviour
{
    public static ShopPanel Instance { get; private set; }

    [SerializeField] private GameObject mainUI;
    [SerializeField] private GameObject shopPanelObj;
    [SerializeField] private GameObject blocker;
    [SerializeField] private Animator shopPanelAnim;
    [SerializeField] private AnimationClip showPanelClip;
    [SerializeField] private AnimationClip hidePanelClip;
    [SerializeField] private Text itemTitle;
    [SerializeField] private Image itemImage;
    [SerializeField] private Text itemAmount;
    [SerializeField] private Text itemPrice;

    private ItemID currentItem;
    private int    currentItemPrice;
    private int    currentItemAmount;

    private void Awake()
    {
        // Only the first instance is kept; later ones don't replace it.
        if (!Instance)
        {
            Instance = this;
        }
    }

    public void BuyButtonOnClick()
    {
        // A balance equal to the price is enough; for example, 100 coins buys a 100-coin item and
        // leaves 0.
        if (CurrentUser.main[ItemID.coin] >= currentItemPrice)
        {
            CurrentUser.main[ItemID.coin] -= currentItemPrice;

            switch (currentItem)
            {
                // For misc, the coins are still deducted but nothing is added.
                case ItemID.misc:
                    break;
                    
                // Lives go through the life system rather than the item indexer.
                case ItemID.life:
                    CurrentUser.main.lifeSystem.Refuel(currentItemAmount);
                    break;
                    
                default:
                    CurrentUser.main[currentItem] += currentItemAmount;
                    break;
            }

            // The profile is saved only after both the coin deduction and the grant are applied.
            UserUtils.WriteProfileOnDevice(CurrentUser.main);

            ItemCounter.RefreshAll();
            AudioAssistant.Instance.PlayPurchase();
            HideShopPanel();
        }
        else
        {
            IapStore.Instance.OpenStore();
        }
    }

    public void ShowShopPanel(string _title, ItemID _itemID, Sprite _itemSprite, int _price, int _amount)
    {
        currentItem = _itemID;

        itemImage.sprite = _itemSprite;
        itemPrice.text = _price.ToString();
        currentItemPrice = _price;
        itemAmount.text = "x" + _amount.ToString();
        currentItemAmount = _amount;

        itemTitle.text = _title;

        StartCoroutine(ShowShopPanelCorou());
    }

    public void HideShopPanel()
    {
        StartCoroutine(HideShopPanelCorou());
    }

    private IEnumerator ShowShopPanelCorou()
    {
        mainUI.SetActive(false);
        CoinBar.Instance.ShowCoinBar();
        StarBar.Instance.ShowStarBar();
        shopPanelObj.SetActive(true);
        shopPanelAnim.Play("Show");
        AudioAssistant.Instance.PlayMenuOpen();

        yield return new WaitForSeconds(showPanelClip.length);

        // The blocker is lifted only after the show clip's length, so input stays blocked while
        // the panel animates in.
        blocker.SetActive(false);

        C_HomeState.ChangeHomeState(C_HomeState.HomeState.Standby);
    }

    private IEnumerator HideShopPanelCorou()
    {
        mainUI.SetActive(true);
        CoinBar.Instance.HideCoinBar();
        StarBar.Instance.HideStarBar();
        blocker.SetActive(true);
        shopPanelAnim.Play("Hide");
        AudioAssistant.Instance.PlayMenuClose();

        yield return new WaitForSeconds(hidePanelClip.length);

        // The panel is deactivated only after the hide clip's length, so the hide animation can
        // play.
        shopPanelObj.SetActive(false);

        C_HomeState.ChangeHomeState(C_HomeState.HomeState.Home);
    }
}
