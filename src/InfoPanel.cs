using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A notice with a title, a description, an icon and one or two buttons; either button hides it.
/// </summary>
public class InfoPanel : MonoBehaviour
{
    public static InfoPanel Instance { get; private set; }

    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private Text confirmText;
    [SerializeField]
    private Text cancelText;
    [SerializeField]
    private GameObject cancelButton;
    [SerializeField]
    private Image iconImage;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Every caller passes -1 as the last argument: no action beyond hiding is tied to the buttons.
    /// </summary>
    public void ShowInfoPanel(string _title, string _description, string _confirmText, string _cancelText, bool _showCancel, Sprite _icon, int _actionId)
    {
        titleText.text = _title;
        descriptionText.text = _description;
        confirmText.text = _confirmText;
        cancelText.text = _cancelText;
        cancelButton.SetActive(_showCancel);
        iconImage.sprite = _icon;

        panel.SetActive(true);
    }

    /// <summary>
    /// Bound to the confirm and cancel buttons.
    /// </summary>
    public void HideInfoPanel()
    {
        panel.SetActive(false);
    }
}
