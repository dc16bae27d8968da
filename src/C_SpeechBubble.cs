using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One speech bubble in the town UI, shown beside a UiFollowTarget for a while. Only cut scene
/// lines raise the end events.
/// </summary>
public class C_SpeechBubble : MonoBehaviour
{
    public static C_SpeechBubble Instance { get; private set; }

    #region Events

    public enum SpeechBubbleAnchor
    {
        Right,
        Left,
        Top
    }

    public delegate void SpeechEnded();
    public static event SpeechEnded OnSpeechEnded;

    public delegate void SpeechEndedTask(D_CutSceneSpeechBubble _speechBubble);
    public static event SpeechEndedTask OnSpeechEndedTask;

    #endregion

    [SerializeField]
    private GameObject bubble;
    [SerializeField]
    private RectTransform bubbleRect;
    [SerializeField]
    private Text speechText;
    [SerializeField]
    private float displayTime = 3f;

    private UiFollowTarget target;
    private Coroutine hideCorou;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    #region Public Functions

    /// <summary>
    /// A cut scene line: hidden after the display time, then both end events are raised.
    /// </summary>
    public void ShowSpeechBubble(D_CutSceneSpeechBubble _speechBubble, SpeechBubbleAnchor _anchor)
    {
        Show(_speechBubble.targetId, _speechBubble.speech, _anchor, _speechBubble);
    }

    /// <summary>
    /// A line outside cut scenes: hidden after the display time, with no end event.
    /// </summary>
    public void ShowSpeechBubble(string _targetId, string _speech)
    {
        Show(_targetId, _speech, SpeechBubbleAnchor.Right, null);
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// A new line replaces the one showing, whose hide and events are dropped.
    /// </summary>
    private void Show(string _targetId, string _speech, SpeechBubbleAnchor _anchor, D_CutSceneSpeechBubble _speechBubble)
    {
        target = UiFollowTarget.GetTarget(_targetId);

        // The pivot sits on the side facing the target, so the bubble grows away from it.
        if (_anchor == SpeechBubbleAnchor.Right) bubbleRect.pivot = new Vector2(0f, 0f);
        else if (_anchor == SpeechBubbleAnchor.Left) bubbleRect.pivot = new Vector2(1f, 0f);
        else bubbleRect.pivot = new Vector2(0.5f, 0f);

        speechText.text = SpecialNames.ReplaceSpecialName(_speech);
        bubble.SetActive(true);
        FollowTarget();

        if (hideCorou != null) StopCoroutine(hideCorou);
        hideCorou = StartCoroutine(HideCorou(_speechBubble));
    }

    private void LateUpdate()
    {
        if (bubble.activeSelf) FollowTarget();
    }

    private void FollowTarget()
    {
        if (target == null) return;

        bubbleRect.position = CameraHolder.Instance.townCamera.WorldToScreenPoint(target.transform.position + target.offset);
    }

    private IEnumerator HideCorou(D_CutSceneSpeechBubble _speechBubble)
    {
        yield return new WaitForSeconds(displayTime);

        bubble.SetActive(false);
        // Emptied, so the same line shown again counts as a new text.
        speechText.text = string.Empty;
        hideCorou = null;

        if (_speechBubble == null) yield break;

        if (OnSpeechEnded != null)
        {
            OnSpeechEnded();
        }
        if (OnSpeechEndedTask != null)
        {
            OnSpeechEndedTask(_speechBubble);
        }
    }

    #endregion
}
