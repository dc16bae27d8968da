/*
 * Shows the current user's amount of one item in a text label, refreshing when enabled and
 * whenever RefreshAll is called.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(TextMeshProUGUI))]
public class ItemCounter : MonoBehaviour
{
    TextMeshProUGUI label;
    public ItemID itemID;

    void Awake()
    {
        label = GetComponent<TextMeshProUGUI>();
        // Each instance subscribes here and unsubscribes in OnDestroy, so RefreshAll updates every
        // live counter, disabled ones included.
        refresh += Refresh;
    }

    void OnEnable()
    {
        Refresh();
    }

    void OnDestroy()
    {
        refresh -= Refresh;
    }

    public void Refresh()
    {
        if (!label)
            return;
        if (CurrentUser.main != null)
            label.text = CurrentUser.main[itemID].ToString();
        else
            label.text = "0";
    }

    /// <summary>
    /// Starts as an empty delegate, so invoking it with no subscribers doesn't throw.
    /// </summary>
    public static Action refresh = delegate() {};

    public static void RefreshAll()
    {
        refresh();
    }
}
