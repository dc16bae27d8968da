/*
 * Holds a list of strings set in the Inspector, which can be read and replaced through Texts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CutSceneText : MonoBehaviour
{
    [SerializeField]
    private List<string> texts;

    public List<string> Texts { get => texts; set => texts = value; }
}
