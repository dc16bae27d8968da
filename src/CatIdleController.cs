/*
 * Cycles a cat through randomly chosen idle animation sequences while the home view is shown and
 * the cat is not moving. After idleStartTime seconds in that state, Update picks a random
 * IdleStateClips entry and a coroutine crossfades through its clips, waiting each clip's length
 * plus 1.5 seconds. When it finishes, currentState clears and the next frame picks another.
 * Leaving home or moving resets the timer and stops the sequence; home state changes also switch
 * the animator to a sitting pose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CatIdleController : MonoBehaviour {
    [System.Serializable]
    public class IdleStateClips {
        public enum IdleState { None, Sit, LayOnSide, Stand, Nap, WalkInCircle }

        public IdleState state;
        public List<AnimationClip> clips;
    }

    [SerializeField] Animator animator;
    [SerializeField] List<IdleStateClips> idleStates;
    [SerializeField] float idleStartTime;

    IdleStateClips currentState;
    Coroutine stateCoroutine;

    float idleStartTimer;
    bool atHomeState;
    bool atMovingState;

    void Awake() {
        C_HomeState.OnHomeStateChanged += ToggleHomeState;

        var navMeshAnimController = GetComponent<NavMeshAnimController>();
        navMeshAnimController.OnPrepareToMoveEvent += () => ToggleMoveState(true);
        navMeshAnimController.OnReachDestinationEvent += () => ToggleMoveState(false);
    }

    void OnDestroy() {
        C_HomeState.OnHomeStateChanged -= ToggleHomeState;
    }

    void Update() {
        // Stopping also clears currentState, so the next idle period starts a fresh random state.
        if (!atHomeState || atMovingState) {
            idleStartTimer = 0;
            if (stateCoroutine != null) {
                StopCoroutine(stateCoroutine);
                currentState = null;
            }

            return;
        }

        if (idleStartTimer < idleStartTime) {
            idleStartTimer += Time.deltaTime;
        } else {
            if (currentState == null || currentState.state == IdleStateClips.IdleState.None) {
                // Any entry can be picked, including the one just played.
                currentState = idleStates[Random.Range(0, idleStates.Count)];

                stateCoroutine = StartCoroutine(RunStateAnimationCorou());
            }
        }
    }

    void ToggleHomeState(C_HomeState.HomeState _homeState) {
        if (_homeState == C_HomeState.HomeState.Home) {
            atHomeState = true;
        } else if (_homeState == C_HomeState.HomeState.Standby) {
            atHomeState = false;
        }

        // Skipped while walking so the move animation keeps playing; isActiveAndEnabled keeps Play
        // off an inactive animator.
        if (animator.isActiveAndEnabled && !atMovingState) {
            animator.Play("Sit(LiftHead)");
        }
    }

    void ToggleMoveState(bool _toggle) {
        atMovingState = _toggle;
    }

    IEnumerator RunStateAnimationCorou() {
        for (int i = 0; i < currentState.clips.Count; i++) {
            animator.CrossFade(currentState.clips[i].name, 1f);
            // Two clips of 2 and 3 seconds take 2 + 1.5 + 3 + 1.5 = 8 seconds before a new state
            // is picked.
            yield return new WaitForSeconds(currentState.clips[i].length);
            yield return new WaitForSeconds(1.5f);
        }

        currentState = null;
        stateCoroutine = null;
    }
}
