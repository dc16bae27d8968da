/*
 * Plays the "UIButton" one-shot sound each time the Button on the same GameObject is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Yurowm.GameCore;

[RequireComponent(typeof(Button))]
public class ButtonSound : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        AudioAssistant.PlayOneShot("UIButton");
    }
}
