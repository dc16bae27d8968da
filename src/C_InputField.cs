using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prompt for a typed name. Each Show gets one answer: confirming hides the prompt, hands the
/// text to the handlers added since the last confirm, then drops them.
/// </summary>
public class C_InputField : MonoBehaviour
{
    public static C_InputField Instance { get; private set; }

    public delegate void ConfirmEvent(string _inputText);
    public event ConfirmEvent OnConfirmEvent;

    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private InputField inputField;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    #region Public Functions

    public void Show(string _title, string _description)
    {
        titleText.text = _title;
        descriptionText.text = _description;
        inputField.text = string.Empty;

        panel.SetActive(true);
    }

    /// <summary>
    /// Bound to the confirm button. The handlers are dropped before they run, so a handler that
    /// opens the prompt again keeps its new handler for the next answer.
    /// </summary>
    public void ConfirmButtonOnClick()
    {
        panel.SetActive(false);

        ConfirmEvent handlers = OnConfirmEvent;
        OnConfirmEvent = null;

        if (handlers != null)
        {
            handlers(inputField.text);
        }
    }

    #endregion
}
