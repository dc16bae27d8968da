/*
 * Shows and hides hand-held props (a phone, a selfie phone, a letter) to match the state that the
 * Animator's layer 0 is moving into. Each frame, and only while a transition is in progress,
 * Update reads the destination state's name and enables the matching prop, or disables all three
 * when the destination is none of the listed states. The two public methods switch the main phone
 * on or off directly, outside that check.
 */
using UnityEngine;

public class ActivateCellPhone : MonoBehaviour
{
    [SerializeField] private Animator anim;
    [SerializeField] private GameObject cellPhone;
    [SerializeField] private GameObject selfieCellPhone;
    [SerializeField] private GameObject letter;

    void Update()
    {
        // Props change only during a transition; while a state plays steadily nothing is touched,
        // so each prop keeps whatever the last transition left it as.
        if(anim.IsInTransition(0))
        {
            // Any of these five states shows the same phone object; this branch hides nothing, so
            // moving from Reading to LookAtPhone leaves the letter active until a transition into
            // an unlisted state.
            if( anim.GetNextAnimatorStateInfo(0).IsName("TakePhoneOut")
                || anim.GetNextAnimatorStateInfo(0).IsName("TakePhoneToEar")
                || anim.GetNextAnimatorStateInfo(0).IsName("LookAtPhone")
                || anim.GetNextAnimatorStateInfo(0).IsName("TalkOnPhone")
                || anim.GetNextAnimatorStateInfo(0).IsName("KeepPhone"))
            {
                if(cellPhone != null)
                {
                    cellPhone.SetActive(true);
                }
            }
            else if(anim.GetNextAnimatorStateInfo(0).IsName("Selfie"))
            {
                 if(selfieCellPhone != null)
                {
                    selfieCellPhone.SetActive(true);
                }
            }
            else if(anim.GetNextAnimatorStateInfo(0).IsName("Reading"))
            {
                if(letter != null)
                {
                    letter.SetActive(true);
                }
            }
            else
            {
                // Heading into any other state hides every prop, skipping whichever references are
                // unassigned.
                if(cellPhone != null)
                {
                    cellPhone.SetActive(false);
                }
                if(selfieCellPhone != null)
                {
                    selfieCellPhone.SetActive(false);
                }
                if(letter != null)
                {
                    letter.SetActive(false);
                }
            }    
        }       
    }

    /// <summary>
    /// Unlike Update, these two methods touch cellPhone without a null check, so they need it
    /// assigned.
    /// </summary>
    public void ActivePhone()
    {
        cellPhone.SetActive(true);
    }

    public void InactivePhone()
    {
        cellPhone.SetActive(false);
    }
}
