using UnityEngine;

/// <summary>
/// The bank vault panel, where the full vault is bought.
/// </summary>
public class BankVaultInfo : MonoBehaviour
{
    public static BankVaultInfo Instance { get; private set; }

    [SerializeField] private GameObject panel;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Bound to the bank vault button.
    /// </summary>
    public void Open()
    {
        CoinBar.Instance.ShowCoinBar();
        panel.SetActive(true);
    }

    /// <summary>
    /// Bound to the close button. Does nothing when the panel is already closed.
    /// </summary>
    public void Close()
    {
        if (!panel.activeSelf) return;

        panel.SetActive(false);
        CoinBar.Instance.HideCoinBar();
    }

    /// <summary>
    /// Called once the vault purchase is paid: the vault empties and the panel closes.
    /// </summary>
    public void DoneUnlockVault()
    {
        BankVault.Instance.UnlockBankVault();
        Close();
    }
}
