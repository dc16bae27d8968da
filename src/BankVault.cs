/*
 * Runs a level-gated savings vault whose stored amount grows by fixed top-ups up to a cap; once it
 * is full, a timed deal opens, but a new one only starts on a Friday or Saturday and lasts
 * eventDuration days. CheckEvent decides what is visible: it reads the saved end date, starts,
 * keeps or expires the deal, toggles the button, full and deal holders, then writes the profile
 * and refreshes item counters. Update checks once a second to show the remaining time and calls
 * CheckEvent again when it runs out. The amount and end date persist in PlayerPrefs across
 * sessions.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class BankVault : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it pointing at that first one.
    /// </summary>
    public static BankVault Instance { get; private set; }

    /// <summary>
    /// True while a deal window is running; it drives the countdown in Update and the deal holder's
    /// visibility.
    /// </summary>
    [HideInInspector] public bool isEventActive;
    /// <summary>
    /// True when the level requirement is met; mirrors the vault button's active state.
    /// </summary>
    [HideInInspector] public bool isActive;

    [Header("General Parameters")]
    [SerializeField] private int requiredLevel;
    [SerializeField] private int eventDuration;

    [SerializeField] private int maxAmount;
    [SerializeField] private int perAmount;

    [Header("General References")]
    [SerializeField] private GameObject bankVaultButtonObj;
    [SerializeField] private GameObject fullHolder;
    [SerializeField] private GameObject dealHolder;

    [Header("UI References")]
    public Text timerText;

    /// <summary>
    /// Read once in Awake, so CheckEvent and IsEligible compare against the level at that moment.
    /// </summary>
    private int currentLevel;
    /// <summary>
    /// Only assigned when CheckEvent parses a saved end date.
    /// </summary>
    private DateTime endDate;

    [HideInInspector] public int currentAmount;

    float timeTick = 1;
    /// <summary>
    /// Starting equal to timeTick makes the first frame refresh the countdown; while no deal runs
    /// the timer keeps growing, so a newly active deal also shows at once.
    /// </summary>
    float timer = 1;

    private void Awake()
    {
        if (!Instance) { Instance = this; }

        currentLevel = LevelProgress.Instance.currentLevel;
        currentAmount = PlayerPrefs.GetInt("CURRENT_BANKVAULT_AMOUNT", 0);
    }

    private void OnEnable()
    {
        // Placeholder shown until Update writes the first countdown value.
        timerText.text = "--:--";
        CheckEvent();
    }

    public bool IsEligible()
    {
        return currentLevel >= requiredLevel;
    }

    private void Update()
    {
        timer += Time.deltaTime;

        if (timer >= timeTick)
        {
            if (isEventActive)
            {
                timer = 0;
                TimeSpan ts = endDate - DateTime.Now;

                // Countdown formats: 26h 5m 3s gives "26:05:03", while 45m 7s gives "45:07".
                if (ts.TotalHours > 1)
                {
                    timerText.text = string.Format("{0}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
                }
                else
                {
                    timerText.text = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
                }

                // Once the window has passed, CheckEvent clears the saved date and may open a new
                // deal.
                if (ts.TotalSeconds <= 0)
                {
                    timerText.text = "--:--";
                    CheckEvent();
                }
            }
        }
    }

    public void CheckEvent()
    {
        // "0" is the sentinel for no deal running; any other value is a date written with
        // DateTime.ToString and read back with DateTime.Parse, both in the invariant culture.
        string endDateString = PlayerPrefs.GetString("BANKVAULT_ENDDATE", "0");

        if (currentLevel >= requiredLevel)
        {
            if (currentAmount >= maxAmount)
            {
                fullHolder.SetActive(true);

                if (endDateString == "0")
                {
                    // A new deal ends eventDuration days after now; with eventDuration 2, one
                    // started at 18:00 ends two days later at 18:00.
                    if (DateTime.Today.DayOfWeek == DayOfWeek.Friday || DateTime.Today.DayOfWeek == DayOfWeek.Saturday)
                    {
                        isEventActive = true;
                        PlayerPrefs.SetString("BANKVAULT_ENDDATE", (DateTime.Now + TimeSpan.FromDays(eventDuration)).ToString(CultureInfo.InvariantCulture));
                        PlayerPrefs.Save();
                    }
                    else
                    {
                        isEventActive = false;
                    }
                }
                else
                {
                    endDate = DateTime.Parse(PlayerPrefs.GetString("BANKVAULT_ENDDATE"), CultureInfo.InvariantCulture);

                    // Inclusive check: the deal still counts as running at the exact end instant.
                    if (DateTime.Now <= endDate)
                    {
                        isEventActive = true;
                    }
                    else
                    {
                        // Expired: reset to the sentinel and run again; the second call takes the
                        // no-deal branch, so it recurses only once and may open a fresh deal on
                        // Friday or Saturday.
                        PlayerPrefs.SetString("BANKVAULT_ENDDATE", "0");
                        PlayerPrefs.Save();

                        isEventActive = false;
                        CheckEvent();
                    }
                }

                // The deal holder is only toggled while the vault is full.
                dealHolder.SetActive(isEventActive);
            }
            else
            {
                fullHolder.SetActive(false);
            }

            // isActive follows only the level gate, not fullness or the deal.
            isActive = true;
        }
        else
        {
            isActive = false;
        }

        bankVaultButtonObj.SetActive(isActive);

        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();
    }

    public void TopUpBankVault()
    {
        currentAmount += perAmount;

        // Clamp: with maxAmount 100 and perAmount 30, 90 becomes 120 and is cut back to 100.
        if (currentAmount >= maxAmount)
        {
            currentAmount = maxAmount;
        }

        PlayerPrefs.SetInt("CURRENT_BANKVAULT_AMOUNT", currentAmount);

        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();
    }

    public void UnlockBankVault()
    {
        // Emptying the vault drops it below maxAmount, so the next CheckEvent hides the full
        // holder.
        currentAmount = 0;
        PlayerPrefs.SetInt("CURRENT_BANKVAULT_AMOUNT", currentAmount);

        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();
    }

    public bool IsFull()
    {
        return currentAmount >= maxAmount;
    }
}
