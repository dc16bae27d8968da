/*
 * Starts a session on click, ignoring clicks while CPanel.uiAnimation is above zero.
 */
using Yurowm.GameCore;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class StartLevelButton : MonoBehaviour
{
    public void OnClick()
    {
        if (CPanel.uiAnimation > 0) return;
        MonoBehaviourAssistant<SessionAssistant>.main.StartSession(null, false);
    }
}
