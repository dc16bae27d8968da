/*
 * Keeps a Text label showing the current star total from C_Currency, refreshing on each star
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCurrencyStar : MonoBehaviour
{
    [SerializeField]
    private Text starDisplay;

    private void Start()
    {
        // The argument is ignored, so 0 just forces the first display before any change event.
        ChangeUiText(0);
        C_Currency.Instance.OnStarChanged += ChangeUiText;
    }

    private void OnDestroy()
    {
        C_Currency.Instance.OnStarChanged -= ChangeUiText;
    }

    private void ChangeUiText(int _changeAmount)
    {
        if (starDisplay != null)
        {
            starDisplay.text = C_Currency.Instance.Stars.ToString();
        }
    }
}
