/*
 * Overlay shown while a booster is in use. Show and Hide are coroutines that play Animator states
 * and wait 0.333 seconds before returning control to the caller. Awake registers the first
 * instance, hides the object and wires the cancel button. Cancel tells BoosterAssistant to cancel,
 * returns the booster buttons to their Default animation and clears the session's current booster.
 */
using Yurowm.GameCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoosterUI : MonoBehaviour
{
    [SerializeField]
    private Button cancelButton;

    private Animator anim;
    
    public static BoosterUI Instance { get; private set; }

    private void Awake()
    {
        // Only the first instance is kept; later ones still run but are not reachable through
        // Instance.
        if (!Instance) Instance = this;

        // Starts hidden; Show reactivates it.
        gameObject.SetActive(false);

        if (GetComponent<Animator>())
        {
            anim = GetComponent<Animator>();
        }

        cancelButton.onClick.AddListener(Cancel);
    }

    void Cancel()
    {
        MonoBehaviourAssistant<BoosterAssistant>.main.Cancel();
        
        // Both branches play Default, so each button in currentMBoosters is reset before the
        // current booster is cleared.
        if (MonoBehaviourAssistant<SessionAssistant>.main.currentMBooster)
        {
            for (int i = 0; i < MonoBehaviourAssistant<SessionAssistant>.main.currentMBoosters.Count; i++)
            {
                if (MonoBehaviourAssistant<SessionAssistant>.main.currentMBoosters[i] == MonoBehaviourAssistant<SessionAssistant>.main.currentMBooster)
                {
                    MonoBehaviourAssistant<SessionAssistant>.main.currentMBooster.GetComponent<BoosterButton>().animator.Play("Default");
                }
                else
                {
                    MonoBehaviourAssistant<SessionAssistant>.main.currentMBoosters[i].GetComponent<BoosterButton>().animator.Play("Default");
                }
            }
            MonoBehaviourAssistant<SessionAssistant>.main.currentMBooster = null;
        }
    }

    public IEnumerator Show()
    {
        // Single-use boosters get no cancel button and multiple-use ones do; any other booster, or
        // none, keeps the button's previous visibility.
        if(SessionInfo.current.mBooster is ISingleUseBooster)
        {
            cancelButton.gameObject.SetActive(false);
        } else if(SessionInfo.current.mBooster is IMultipleUseBooster)
        {
            cancelButton.gameObject.SetActive(true);
        }

        gameObject.SetActive(true);
        anim.Play("Appear");
        yield return new WaitForSeconds(.333f);

    }

    public IEnumerator Hide()
    {
        anim.Play("Hide");
        yield return new WaitForSeconds(.333f);
        // Deactivated only after the wait, so the Hide state has time to play.
        gameObject.SetActive(false);
    }
}
