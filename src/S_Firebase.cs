/*
 * Keeps a single instance alive across scene loads and sends three Firebase Analytics events, the
 * last with the level as its "level" parameter.
 */
using UnityEngine;
using Firebase.Analytics;

/// <summary>
/// Logs the timed events' analytics.
/// </summary>
public class S_Firebase : MonoBehaviour
{
    public static S_Firebase Instance { get; private set; }

    private void Awake()
    {
        // A later duplicate destroys its own GameObject, so Instance keeps the first one.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void LogCatRescueTriggered()
    {
        FirebaseAnalytics.LogEvent("cat_rescue_triggered");
    }

    public void LogCatPawtraitTriggered()
    {
        FirebaseAnalytics.LogEvent("cat_pawtrait_triggered");
    }

    public void LogCatPawtraitLevel(int _level)
    {
        FirebaseAnalytics.LogEvent("cat_pawtrait_level", "level", _level);
    }
}
