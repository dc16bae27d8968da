/*
 * Runs a level-gated, timed painting event in which the player raises a progress count toward 12
 * to finish one portrait from catPotraits. CheckEvent, called on enable and when the countdown in
 * Update reaches zero, opens a window of eventDuration days, keeps it, or closes it: reaching 12
 * in time plays the portrait's end cutscene once, advances potraitIndex and resets progress, while
 * expiry resets progress and opens a new window. Thresholds 2, 6 and 12 mark reward ticks.
 * Returning to the home view can also trigger the end cutscene, once per portrait. State persists
 * in PlayerPrefs under the painting keys.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class CatPainting : MonoBehaviour
{
    public static CatPainting Instance { get; private set; }

    [HideInInspector] public bool isActive;

    [Header("General Parameters")]
    [SerializeField] private int requiredLevel;
    [SerializeField] private int eventDuration;
    /// <summary>
    /// Reward thresholds; the last matches the 12 that CheckEvent and IsPaintingComplete treat as
    /// completion.
    /// </summary>
    int[] levels = new int[3] { 2, 6, 12 };

    [Header("General References")]
    [SerializeField] private GameObject housePaintingEasel;
    [SerializeField] private GameObject catPaintingButtonObj;
    [SerializeField] private Sprite[] catPotraits;

    [Header("UI References")]
    public Text timerText;

    private int currentLevel;
    private DateTime endDate;

    [HideInInspector] public int currentProgress;
    [HideInInspector] public int potraitIndex;
    /// <summary>
    /// Latch so IsPaintingComplete returns true at most once per object.
    /// </summary>
    bool completion;

    float timeTick = 1;
    float timer = 1;

    private void Awake()
    {
        if (!Instance) { Instance = this; }
        C_HomeState.OnHomeStateChanged += CheckIfPaintingComplete;

        currentLevel = LevelProgress.Instance.currentLevel;
        currentProgress = PlayerPrefs.GetInt("CURRENT_PAINTING_PROGRESS", 0);
        potraitIndex = PlayerPrefs.GetInt("CURRENT_PAINTING_INDEX", 0);
    }

    private void OnEnable()
    {
        timerText.text = "--:--";
        CheckEvent();
    }

    private void OnDisable()
    {
    }

    private void OnDestroy()
    {
        C_HomeState.OnHomeStateChanged -= CheckIfPaintingComplete;
    }

    private void Update()
    {
        timer += Time.deltaTime;

        if (timer >= timeTick)
        {
            if (isActive)
            {
                timer = 0;
                TimeSpan ts = endDate - DateTime.Now;

                if (ts.TotalHours > 1)
                {
                    timerText.text = string.Format("{0}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
                }
                else
                {
                    timerText.text = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
                }

                if (ts.TotalSeconds <= 0)
                {
                    timerText.text = "--:--";
                    CheckEvent();
                }
            }
        }
    }

    public bool IsEligible()
    {
        return currentLevel >= requiredLevel;
    }

    void CheckEvent()
    {
        string endDateString = PlayerPrefs.GetString("CATPAINT_ENDDATE", "0");

        // The event only runs while portraits remain; after the last one it stays off.
        if (currentLevel >= requiredLevel && potraitIndex < catPotraits.Length)
        {
            if (endDateString == "0")
            {
                isActive = true;
                // endDate is set right away, so Update counts down correctly from the first tick.
                endDate = DateTime.Now + TimeSpan.FromDays(eventDuration);
                PlayerPrefs.SetString("CATPAINT_ENDDATE", endDate.ToString(CultureInfo.InvariantCulture));
                PlayerPrefs.Save();
                S_Firebase.Instance.LogCatPawtraitTriggered();
            }
            else
            {
                endDate = DateTime.Parse(PlayerPrefs.GetString("CATPAINT_ENDDATE"), CultureInfo.InvariantCulture);

                if (DateTime.Now <= endDate)
                {
                    // Below 12 the window stays open; at 12 or more it closes as complete even
                    // with time left.
                    if (currentProgress < 12) { isActive = true; }
                    else
                    {
                        // The per-portrait flag plays the end cutscene once, whether it comes from
                        // here or from CheckIfPaintingComplete.
                        if (PlayerPrefs.GetInt("EVENTEND_PAINTCAT#" + potraitIndex, 0) == 0)
                        {
                            C_CutScene.Instance.StartCutScene("EVENTEND_PAINTCAT#" + potraitIndex);

                            PlayerPrefs.SetInt("EVENTEND_PAINTCAT#" + potraitIndex, 1);
                            PlayerPrefs.Save();
                        }

                        // With the end date back at the sentinel, the next CheckEvent opens a
                        // window for the next portrait, if one remains.
                        potraitIndex++;
                        PlayerPrefs.SetInt("CURRENT_PAINTING_INDEX", potraitIndex);
                        PlayerPrefs.SetString("CATPAINT_ENDDATE", "0");
                        currentProgress = 0;
                        PlayerPrefs.SetInt("CURRENT_PAINTING_PROGRESS", currentProgress);
                        PlayerPrefs.Save();

                        isActive = false;
                    }
                }
                else
                {
                    // Expired before completion: progress is lost and the recursive call, seeing
                    // the sentinel, opens a new window.
                    PlayerPrefs.SetString("CATPAINT_ENDDATE", "0");
                    currentProgress = 0;
                    PlayerPrefs.SetInt("CURRENT_PAINTING_PROGRESS", currentProgress);
                    PlayerPrefs.Save();

                    isActive = false;
                    CheckEvent();
                }
            }
        }
        else
        {
            isActive = false;
        }

        catPaintingButtonObj.SetActive(isActive);
        housePaintingEasel.SetActive(isActive);

        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();
    }

    public int GetTickIndex()
    {
        // Counts thresholds reached: progress 7 passes 2 and 6, giving 2; 12 or more gives 3;
        // below 2 gives 0.
        int index = 0;

        for (int i = 0; i < levels.Length; i++)
        {
            if (currentProgress >= levels[i]) { index++; }
        }

        return index;
    }

    public void IncreaseProgress()
    {
        // No upper bound here; anything from 12 upward counts as complete.
        currentProgress ++;
        S_Firebase.Instance.LogCatPawtraitLevel(currentProgress);

        PlayerPrefs.SetInt("CURRENT_PAINTING_PROGRESS", currentProgress);

        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();
    }

    public bool IsGettingReward(int _oldProgress, int _newProgress)
    {
        // True when one step crosses a threshold: old 5 and new 6 cross 6, old 6 and new 7 cross
        // none.
        for(int i = 0; i < levels.Length; i++)
        {
            if (_oldProgress < levels[i] && _newProgress >= levels[i])
            {
                return true;
            }
        }

        return false;
    }

    public Sprite GetCurrentPotrait()
    {
        // Only valid while potraitIndex is below catPotraits.Length, which CheckEvent requires
        // before opening an event.
        return catPotraits[potraitIndex];
    }

    void CheckIfPaintingComplete(C_HomeState.HomeState _homeState)
    {
        if (_homeState == C_HomeState.HomeState.Home)
        {
            // IsPaintingComplete is evaluated first and sets its latch, so it uses up its single
            // true even when the cutscene flag is already set.
            if (IsPaintingComplete() && PlayerPrefs.GetInt("EVENTEND_PAINTCAT#" + potraitIndex, 0) == 0)
            {
                C_CutScene.Instance.StartCutScene("EVENTEND_PAINTCAT#" + potraitIndex);

                PlayerPrefs.SetInt("EVENTEND_PAINTCAT#" + potraitIndex, 1);
                PlayerPrefs.Save();
            }
        }
    }

    public bool IsPaintingComplete()
    {
        if(!completion && currentProgress >= 12)
        {
            completion = true;
            return true;
        }

        return false;
    }
}
