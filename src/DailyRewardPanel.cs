/*
 * Runs a daily login reward cycle built from seven configured day arrays. On Start, if the
 * player's level has reached requiredLevel, CheckDate uses a saved date to decide whether a reward
 * is due and sets currentDay and the cover objects. ShowDailyRewardPanelCorou then animates the
 * panel in and reveals today's slot. ClaimButtonOnClick credits that day's items to
 * CurrentUser.main, saves the profile, launches flying sprites toward the coin bar and starts
 * HideDailyRewardPanelCorou, which closes the panel. PlayerPrefs keeps the streak slot under
 * DAILYREWARD and the last due date under DAILYREWARDDATE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPanel : MonoBehaviour
{
    /// <summary>
    /// One reward line: an item and the amount added to CurrentUser.main for it when its day is
    /// claimed.
    /// </summary>
    [System.Serializable]
    protected class DailyReward
    {
        public ItemID reward;
        public int amount;
    }

    /// <summary>
    /// Sprites for one day's flying effect, indexed by the claimed day; the seventh day reads
    /// entries 0 and 1 separately, so it needs at least two.
    /// </summary>
    [System.Serializable]
    protected class DailyRewardSprite
    {
        public Sprite[] sprites;
    }

    public static DailyRewardPanel Instance;

    [SerializeField] private List<DailyRewardSprite> dailyRewardSprites = new List<DailyRewardSprite>();
    /// <summary>
    /// Players whose current level is below this never reach CheckDate, so no date is stored for
    /// them.
    /// </summary>
    [SerializeField] private int requiredLevel;
    [SerializeField] private GameObject dailyRewardPanelObj;
    [SerializeField] private GameObject blocker;
    [SerializeField] private Animator dailyRewardPanelAnim;
    [SerializeField] private AnimationClip showPanelClip,hidePanelClip;

    [SerializeField] private GameObject claimButtonObj;
    [SerializeField] private Button claimButton;
    [SerializeField] private Animator claimButtonAnim;

    /// <summary>
    /// One cover per day slot; its length also sets the cycle length used when currentDay wraps
    /// after a claim.
    /// </summary>
    [SerializeField] private GameObject[] rewardCoverObj;
    [SerializeField] private Animator rewardCoverAnim;
    [SerializeField] private GameObject[] rewardStarGlows;

    [SerializeField] private RectTransform coinBarRectTransform;
    /// <summary>
    /// Start points of the flying sprites, indexed by the claimed day.
    /// </summary>
    [SerializeField] private RectTransform[] rewardFlyingRectTransforms;

    [SerializeField] private DailyReward[] day1Reward;
    [SerializeField] private DailyReward[] day2Reward;
    [SerializeField] private DailyReward[] day3Reward;
    [SerializeField] private DailyReward[] day4Reward;
    [SerializeField] private DailyReward[] day5Reward;
    [SerializeField] private DailyReward[] day6Reward;
    [SerializeField] private DailyReward[] day7Reward;

    /// <summary>
    /// Zero-based slot of the reward that is due now; CheckDate sets it and ClaimButtonOnClick
    /// advances it.
    /// </summary>
    private int currentDay;
    private int currentLevel;

    private bool claimed = false;

    void Awake()
    {
        if(!Instance)
        {
            Instance = this;
        }
        // Read once in Awake, so level changes after that do not affect eligibility for this
        // instance.
        currentLevel = LevelProgress.Instance.currentLevel;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Eligibility is checked first, so an ineligible player's saved date is left unchanged.
        if(currentLevel < requiredLevel)
        {
            return;
        }

        if(CheckDate() == true)
        {
            StartCoroutine(ShowDailyRewardPanelCorou());
        }
    }

    public bool IsEligible()
    {
        return currentLevel >= requiredLevel;
    }

    /// <summary>
    /// Returns true when a reward is due and, in that case, stores today's date and sets currentDay
    /// plus the cover states. The date is stored when the reward becomes due, not when it is
    /// claimed.
    /// </summary>
    public bool CheckDate()//true update,false not update
    {
        // "0" marks a player who has never been due; saved dates are DateTime.Today.ToString(),
        // parsed back with TryParse, both in the invariant culture.
        string strDate = PlayerPrefs.GetString("DAILYREWARDDATE", "0");

        //This is first time claiming daily reward
        if(strDate == "0")
        {
            PlayerPrefs.SetString("DAILYREWARDDATE", System.DateTime.Today.ToString(System.Globalization.CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
            currentDay = 0;
            // Covers below currentDay are hidden as already claimed and the rest are shown; with
            // currentDay 0, all are shown.
            for (int i = 0; i < rewardCoverObj.Length; i++)
            {
                if (i < currentDay)
                {
                    rewardCoverObj[i].SetActive(false);
                }
                else
                {
                    rewardCoverObj[i].SetActive(true);
                }
            }
            return true;
        }

        //This is not first time claiming daily reward
        if(System.DateTime.TryParse(strDate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out System.DateTime lastClaimedDay))
        {
            // Both dates are DateTime.Today values at midnight, so diff.Days counts whole calendar
            // days.
            System.DateTime currentDate = System.DateTime.Today;
            System.TimeSpan diff = currentDate.Subtract(lastClaimedDay);
            // A later call on the same day gives 0 days, and a clock set backwards gives a
            // negative count; neither shows the panel.
            if(diff.Days<1)
            {
                return false;
            }
            // Exactly one day later continues the streak from the slot saved by the last claim.
            // For example, a saved DAILYREWARD of 3 opens the fourth day with covers 0 to 2
            // hidden.
            if(diff.Days==1)
            {
                PlayerPrefs.SetString("DAILYREWARDDATE", currentDate.ToString(System.Globalization.CultureInfo.InvariantCulture));
                PlayerPrefs.Save();
                currentDay = PlayerPrefs.GetInt("DAILYREWARD", 0);
                for (int i = 0; i < rewardCoverObj.Length; i++)
                {
                    if (i < currentDay)
                    {
                        rewardCoverObj[i].SetActive(false);
                    }
                    else
                    {
                        rewardCoverObj[i].SetActive(true);
                    }
                }
                return true;
            }
            // A gap of two or more days, say a saved date of the 3rd on the 5th, restarts the
            // streak at slot 0.
            if(diff.Days>1)
            {
                PlayerPrefs.SetString("DAILYREWARDDATE", currentDate.ToString(System.Globalization.CultureInfo.InvariantCulture));
                PlayerPrefs.Save();
                currentDay = 0;
                for (int i = 0; i < rewardCoverObj.Length; i++)
                {
                    if (i < currentDay)
                    {
                        rewardCoverObj[i].SetActive(false);
                    }
                    else
                    {
                        rewardCoverObj[i].SetActive(true);
                    }
                }
                return true;
            }
        }
        else
        {
            // On a parse failure nothing is stored and no reward is shown.
            Debug.LogError("Couldn't Parse last claimed daily reward date!");
        }
        return false;
    }

    /// <summary>
    /// Claims the slot in currentDay, credits its items, saves the profile and starts the closing
    /// sequence.
    /// </summary>
    public void ClaimButtonOnClick()
    {
        // Runs before currentDay is advanced, so it turns off the glow of the day being claimed.
        rewardStarGlows[currentDay].SetActive(false);

        // Keeps the claimed slot, because currentDay is advanced next and the rewards below depend
        // on the old value.
        int claimedDay = currentDay;

        currentDay++;
        // Wraps the streak; with seven covers, claiming slot 6 gives 7 % 7 = 0, so the next
        // consecutive day starts again at the first reward.
        currentDay %= rewardCoverObj.Length;
        PlayerPrefs.SetInt("DAILYREWARD", currentDay);

        // Subscribes before any flight starts so the arrival handler is attached for this claim;
        // HideDailyRewardPanelCorou removes it.
        FlyingObjectPool.Instance.OnAllReach += OnAllItemReach;
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayStarInClip();
        }

        // Each DailyReward entry of the claimed day adds its amount and launches one flight, so a
        // day with two entries sends two flights.
        switch (claimedDay)
        {
            case 0:
                {
                    for (int i = 0; i < day1Reward.Length; i++)
                    {
                        CurrentUser.main[day1Reward[i].reward] += day1Reward[i].amount;
                        // The first day passes 10 and a 120 by 120 size to Fly, where the other
                        // days pass 1 and 175 by 175.
                        FlyingObjectPool.Instance.Fly(rewardFlyingRectTransforms[claimedDay].position,
                                                    coinBarRectTransform.position, 10, new Vector2(120, 120),
                                                    dailyRewardSprites[claimedDay].sprites, false);
                    }
                }break;
            case 1:
                {
                    for (int i = 0; i < day2Reward.Length; i++)
                    {
                        CurrentUser.main[day2Reward[i].reward] += day2Reward[i].amount;
                        FlyingObjectPool.Instance.Fly(rewardFlyingRectTransforms[claimedDay].position,
                                                    coinBarRectTransform.position, 1, new Vector2(175, 175),
                                                    dailyRewardSprites[claimedDay].sprites, false);
                    }
                }
                break;
            case 2:
                {
                    for (int i = 0; i < day3Reward.Length; i++)
                    {
                        CurrentUser.main[day3Reward[i].reward] += day3Reward[i].amount;
                        FlyingObjectPool.Instance.Fly(rewardFlyingRectTransforms[claimedDay].position,
                                                    coinBarRectTransform.position, 1, new Vector2(175, 175),
                                                    dailyRewardSprites[claimedDay].sprites, false);
                    }
                }
                break;
            case 3:
                {
                    for (int i = 0; i < day4Reward.Length; i++)
                    {
                        CurrentUser.main[day4Reward[i].reward] += day4Reward[i].amount;
                        FlyingObjectPool.Instance.Fly(rewardFlyingRectTransforms[claimedDay].position,
                                                    coinBarRectTransform.position, 1, new Vector2(175, 175),
                                                    dailyRewardSprites[claimedDay].sprites, false);
                    }
                }
                break;
            case 4:
                {
                    for (int i = 0; i < day5Reward.Length; i++)
                    {
                        CurrentUser.main[day5Reward[i].reward] += day5Reward[i].amount;
                        FlyingObjectPool.Instance.Fly(rewardFlyingRectTransforms[claimedDay].position,
                                                    coinBarRectTransform.position, 1, new Vector2(175, 175),
                                                    dailyRewardSprites[claimedDay].sprites, false);
                    }
                }
                break;
            case 5:
                {
                    for (int i = 0; i < day6Reward.Length; i++)
                    {
                        CurrentUser.main[day6Reward[i].reward] += day6Reward[i].amount;
                        FlyingObjectPool.Instance.Fly(rewardFlyingRectTransforms[claimedDay].position,
                                                    coinBarRectTransform.position, 1, new Vector2(175, 175),
                                                    dailyRewardSprites[claimedDay].sprites, false);
                    }
                }
                break;
            case 6:
                {
                    for (int i = 0; i < day7Reward.Length; i++)
                    {
                        CurrentUser.main[day7Reward[i].reward] += day7Reward[i].amount;
                        // The seventh day sends two flights per entry, one with sprites[0] and one
                        // with sprites[1].
                        FlyingObjectPool.Instance.Fly(rewardFlyingRectTransforms[claimedDay].position,
                                                    coinBarRectTransform.position, 1, new Vector2(175, 175),
                                                    dailyRewardSprites[claimedDay].sprites[0], false);
                        FlyingObjectPool.Instance.Fly(rewardFlyingRectTransforms[claimedDay].position,
                                                    coinBarRectTransform.position, 1, new Vector2(175, 175),
                                                    dailyRewardSprites[claimedDay].sprites[1], false);
                    }
                }
                break;
        }

        // Stores the updated profile only after every item of the day has been added.
        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();

        // Disabling the Button component stops it from handling further clicks while the panel
        // closes.
        claimButton.enabled = false;
        claimButtonAnim.Play("Hide");

        StartCoroutine(HideDailyRewardPanelCorou());
    }

    /// <summary>
    /// Called through FlyingObjectPool.OnAllReach; plays the burst sound and animates the coin bar.
    /// </summary>
    void OnAllItemReach()
    {
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayStarBarBust();
        }

        CoinBar.Instance.Wobble();
        CoinBar.Instance.PlayStarbust();
    }

    /// <summary>
    /// Shows the coin bar and panel, then reveals currentDay's slot in timed steps and finally
    /// shows the claim button.
    /// </summary>
    IEnumerator ShowDailyRewardPanelCorou()
    {
        // Adds one to the CoinBar open count; HideDailyRewardPanelCorou calls HideCoinBar to
        // balance it.
        CoinBar.Instance.ShowCoinBar();
        dailyRewardPanelObj.SetActive(true);
        dailyRewardPanelAnim.Play("Show");
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayMenuOpen();
        }
        // Waits the full length of the show clip before removing the blocker.
        yield return new WaitForSeconds(showPanelClip.length);

        blocker.SetActive(false);

        C_HomeState.ChangeHomeState(C_HomeState.HomeState.Standby);

        // Plays an animator state named by the slot number, for example "3" for the fourth day, so
        // rewardCoverAnim needs a state for each slot.
        rewardCoverAnim.Play(currentDay.ToString());
        yield return new WaitForSeconds(1f);
        rewardStarGlows[currentDay].SetActive(true);
        yield return new WaitForSeconds(0.5f);
        // Uncovers only today's slot, after the glow has shown for half a second.
        rewardCoverObj[currentDay].SetActive(false);

        // The claim button appears only at the end of the reveal.
        claimButtonObj.SetActive(true);
    }

    IEnumerator HideDailyRewardPanelCorou()
    {
        // Gives the flying rewards two seconds before the panel starts closing.
        yield return new WaitForSeconds(2f);

        CoinBar.Instance.HideCoinBar();

        // Reactivates the blocker for the hide animation and leaves it on for the next time the
        // panel opens.
        blocker.SetActive(true);
        dailyRewardPanelAnim.Play("Hide");
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayMenuClose();
        }
        yield return new WaitForSeconds(hidePanelClip.length);

        dailyRewardPanelObj.SetActive(false);

        C_HomeState.ChangeHomeState(C_HomeState.HomeState.Home);

        // Unsubscribes only after the hide clip, so arrivals during the closing sequence still
        // reach OnAllItemReach.
        FlyingObjectPool.Instance.OnAllReach -= OnAllItemReach;
    }
}
