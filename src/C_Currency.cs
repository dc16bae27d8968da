using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Persists across scene loads as a single instance; any later copy destroys its own GameObject in
/// Awake.
/// </summary>
public class C_Currency : MonoBehaviour
{
    #region Singleton
    public static C_Currency Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }
    #endregion

    public int Stars
    {
        // Reads the saved value on every get, falling back to defaultStars when no "Stars" key
        // exists.
        get => PlayerPrefs.HasKey("Stars") ? PlayerPrefs.GetInt("Stars") : defaultStars;
        set
        {
            // The change passed to listeners is measured against the saved value, which the
            // backing field does not hold after a restart.
            var changeAmount = value - Stars;
            stars = value;

            // The value is saved before listeners run, so handlers that read Stars see the new
            // amount.
            PlayerPrefs.SetInt("Stars", stars);

            OnStarChanged?.Invoke(changeAmount);
        }
    }

    public delegate void OnStarChangedAction(int _changeAmount);
    public event OnStarChangedAction OnStarChanged;

    private int stars;
    
    private static readonly int defaultStars = 0;

    public enum CurrencyType
    {
        Star
    }
}
