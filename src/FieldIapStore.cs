using UnityEngine;

/// <summary>
/// The coin store inside a level. A bought product's icons fly from its slot to the field coin bar.
/// </summary>
public class FieldIapStore : MonoBehaviour
{
    public static FieldIapStore Instance { get; private set; }

    /// <summary>
    /// The same object as Purchaser's fieldStore, which tells it that this store is open.
    /// </summary>
    [SerializeField] private GameObject fieldStore;
    /// <summary>
    /// Indexed by product number, as Purchaser passes it.
    /// </summary>
    [SerializeField] private RectTransform[] productRects;
    [SerializeField] private IapSprites[] productSprites;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Bound to the store button of the level.
    /// </summary>
    public void OpenFieldStore()
    {
        FieldCoinBar.Instance.ShowFieldCoinBar();
        fieldStore.SetActive(true);
    }

    /// <summary>
    /// Bound to the close button with a delay of 0. Does nothing when the store is already closed.
    /// </summary>
    public void CloseFieldStore(float _delay)
    {
        Invoke("HideFieldStore", _delay);
    }

    private void HideFieldStore()
    {
        if (!fieldStore.activeSelf) return;

        fieldStore.SetActive(false);
        FieldCoinBar.Instance.HideFieldCoinBar();
    }

    public void Fly(int _product, int _amount, Vector2 _size)
    {
        FieldFlyingObjectPool.Instance.OnAllReach += OnAllReach;
        FieldFlyingObjectPool.Instance.Fly(productRects[_product].position, FieldCoinBar.Instance.GetCoinBarRectTransform().position, _amount, _size, productSprites[_product].sprites);
    }

    private void OnAllReach()
    {
        FieldCoinBar.Instance.PlayStarbust();
        FieldCoinBar.Instance.Wobble();
        ItemCounter.RefreshAll();
        FieldFlyingObjectPool.Instance.OnAllReach -= OnAllReach;
    }
}
