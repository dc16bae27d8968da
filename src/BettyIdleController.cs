/*
 * Plays occasional idle animations and speech bubbles for Betty while the home view is shown and
 * she is not walking. Update counts time only in that state and, every idleActionInterval seconds,
 * DoIdleAction picks a random action, starts its animation coroutine and shows one of that
 * action's speeches. Leaving home or starting to move resets the timer and stops the last started
 * coroutine. Home state comes from C_HomeState's static event, and movement from the
 * NavMeshAnimController events subscribed in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BettyIdleController : MonoBehaviour {
    [System.Serializable]
    public class IdleAction {
        public enum ActionType { CheckPhone, SitOnChair, TakeSelfie, Yawn , TalksOnPhone }

        public ActionType type;

        [TextArea(1, 5)]
        public string[] speeches;
    }

    [SerializeField] Animator betty;
    [SerializeField] IdleAction[] idleActions;
    [SerializeField] float idleActionInterval;

    [Header("Action Type - SitOnChair")]
    [SerializeField] GameObject chair;

    /// <summary>
    /// Handle of the last started action coroutine, kept so Update can stop it when idling ends.
    /// </summary>
    Coroutine animCorou;

    float idleActionTimer;
    bool atHomeState;
    bool atMovingState;

    void Awake() {
        // Static event, so OnDestroy unsubscribes to keep a destroyed controller from being
        // called.
        C_HomeState.OnHomeStateChanged += ToggleHomeState;

        var navMeshAnimController = GetComponent<NavMeshAnimController>();
        navMeshAnimController.OnPrepareToMoveEvent += () => ToggleMoveState(true);
        navMeshAnimController.OnReachDestinationEvent += () => ToggleMoveState(false);
    }

    void OnDestroy() {
        C_HomeState.OnHomeStateChanged -= ToggleHomeState;
    }

    void Update() {
        if (atHomeState && !atMovingState) {
            // The interval is counted from when the previous action started, not from when its
            // animation ends.
            if (idleActionTimer < idleActionInterval) {
                idleActionTimer += Time.deltaTime;
            } else {
                DoIdleAction();

                idleActionTimer = 0;
            }
        } else {
            // StopCoroutine halts the sequence but leaves the animator in whatever state it was
            // blending to.
            if (animCorou != null) {
                StopCoroutine(animCorou);
            }

            idleActionTimer = 0;
        }
    }

    void DoIdleAction() {
        // Picks uniformly among entries 0, 2 and 3 (phone, selfie, yawn), one third each.
        var listOfIndex = new List<int>() { 0, 2, 3};
        var index = listOfIndex[Random.Range(0, listOfIndex.Count)];

        if (index == 0) {
            // The speech is chosen here and passed in, so the bubble appears mid-animation, when
            // she looks at the phone.
            var randSpeechIndex = Random.Range(0, idleActions[index].speeches.Length);
            animCorou = StartCoroutine(TakePhoneOutAnim(idleActions[index].speeches[randSpeechIndex]));
        } else if (index == 2) {
            animCorou = StartCoroutine(TakeSelfieAnim());
            var randSpeechIndex = Random.Range(0, idleActions[index].speeches.Length);
            // For the selfie and the yawn, the bubble appears at once, as the animation starts.
            C_SpeechBubble.Instance.ShowSpeechBubble("Betty", idleActions[index].speeches[randSpeechIndex]);
        } else if (index == 3) {
            animCorou = StartCoroutine(YawnAnim());
            var randSpeechIndex = Random.Range(0, idleActions[index].speeches.Length);
            C_SpeechBubble.Instance.ShowSpeechBubble("Betty", idleActions[index].speeches[randSpeechIndex]);
        } else if (index == 4) {
            var randSpeechIndex = Random.Range(0, idleActions[index].speeches.Length);
            animCorou = StartCoroutine(TalkOnPhoneAnim(idleActions[index].speeches[randSpeechIndex]));
        }
    }

    IEnumerator TakePhoneOutAnim(string _speech) {
        // Waits follow the clip lengths so each crossfade begins as the previous clip ends, about
        // 9.6 seconds in total before returning to BreathingIdle.
        betty.CrossFade("TakePhoneOut", 0.1f, 0);
        yield return new WaitForSeconds(2.375f);
        betty.CrossFade("LookAtPhone", 0.1f, 0);
        C_SpeechBubble.Instance.ShowSpeechBubble("Betty", _speech);
        yield return new WaitForSeconds(3f);
        betty.CrossFade("KeepPhone", 0.1f, 0);
        yield return new WaitForSeconds(4.25f);
        betty.CrossFade("BreathingIdle", 0.1f, 0);
    }

    IEnumerator TakeSelfieAnim() {
        betty.CrossFade("Selfie", 0.1f, 0);
        // Ends without crossfading back to BreathingIdle, unlike the other sequences.
        yield return new WaitForSeconds(4.167f);
    }

    IEnumerator YawnAnim() {
        betty.CrossFade("Yawn", 0.1f, 0);
        yield return new WaitForSeconds(8.33f);
        // Blends back to idle over a full second rather than 0.1.
        betty.CrossFade("BreathingIdle", 1f);
    }

    IEnumerator TalkOnPhoneAnim(string _speech) {
        // A [BEFORE] tag shows the bubble as the phone comes out; anything else waits until the
        // phone is at her ear, about 4.5 seconds in. Tags are stripped first, so "[BEFORE]Hello?"
        // shows "Hello?".
        bool previous = _speech.Contains("[BEFORE]");

        if (previous) { _speech = _speech.Replace("[BEFORE]", string.Empty); } else { _speech = _speech.Replace("[AFTER]", string.Empty); }

        betty.CrossFade("TakePhoneOut", 0f, 0);
        if (previous) { C_SpeechBubble.Instance.ShowSpeechBubble("Betty", _speech); }
        yield return new WaitForSeconds(2.375f);
        betty.CrossFade("TakePhoneToEar", 1f);
        yield return new WaitForSeconds(2.083f);
        betty.CrossFade("KeepPhone", 1f); 
        if (!previous) { C_SpeechBubble.Instance.ShowSpeechBubble("Betty", _speech); }
        yield return new WaitForSeconds(4.25f);
        betty.CrossFade("BreathingIdle", 1f);
    }

    void ToggleHomeState(C_HomeState.HomeState _homeState) {
        // Other home states leave atHomeState unchanged.
        if (_homeState == C_HomeState.HomeState.Home) {
            atHomeState = true;
        } else if (_homeState == C_HomeState.HomeState.Standby) {
            atHomeState = false;
        }
    }

    void ToggleMoveState(bool _toggle) {
        atMovingState = _toggle;
    }
}
