using UnityEngine;

/// <summary>
/// The coin store of the town. A bought product's icons fly from its slot to the coin bar.
/// </summary>
public class IapStore : MonoBehaviour
{
    public static IapStore Instance { get; private set; }

    /// <summary>
    /// The same object as Purchaser's store, which tells it that this store is open.
    /// </summary>
    [SerializeField] private GameObject store;
    /// <summary>
    /// Indexed by product number, as Purchaser passes it.
    /// </summary>
    [SerializeField] private RectTransform[] productRects;
    [SerializeField] private IapSprites[] productSprites;
    [SerializeField] private RectTransform bankVaultRect;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void OpenStore()
    {
        CoinBar.Instance.ShowCoinBar();
        store.SetActive(true);
    }

    /// <summary>
    /// Bound to the close button with a delay of 0. Does nothing when the store is already closed.
    /// </summary>
    public void CloseStore(float _delay)
    {
        Invoke("HideStore", _delay);
    }

    private void HideStore()
    {
        if (!store.activeSelf) return;

        store.SetActive(false);
        CoinBar.Instance.HideCoinBar();
    }

    public void Fly(int _product, int _amount, Vector2 _size)
    {
        FlyToCoinBar(productRects[_product].position, _product, _amount, _size);
    }

    /// <summary>
    /// The vault's coins fly from the vault panel, with that product's icons.
    /// </summary>
    public void BankVaultFly(int _product, int _amount, Vector2 _size)
    {
        FlyToCoinBar(bankVaultRect.position, _product, _amount, _size);
    }

    private void FlyToCoinBar(Vector3 _origin, int _product, int _amount, Vector2 _size)
    {
        FlyingObjectPool.Instance.OnAllReach += OnAllReach;
        FlyingObjectPool.Instance.Fly(_origin, CoinBar.Instance.GetCoinBarRectTransform().position, _amount, _size, productSprites[_product].sprites);
    }

    private void OnAllReach()
    {
        CoinBar.Instance.PlayStarbust();
        CoinBar.Instance.Wobble();
        ItemCounter.RefreshAll();
        FlyingObjectPool.Instance.OnAllReach -= OnAllReach;
    }
}
