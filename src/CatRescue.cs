/*
 * Runs a cat rescue event that can only start on a Friday, Saturday or Sunday, keeping its
 * progress, losses, claimed presents and dates in PlayerPrefs. Awake loads the counters; OnEnable,
 * and Update when the countdown runs out, call CheckEvent, which starts, keeps, completes or
 * expires the event and then shows or hides the button. Outside code reports results through
 * IncreaseProgress, BurnLife, ShowWin and ShowLose. Show lays out the field and selects a level
 * design, and ShowAnimation plays the newest tick or cross after a fixed delay. Cut scene and home
 * state events are subscribed in Start and removed in OnDestroy.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CatRescue : MonoBehaviour 
{
    /// <summary>
    /// Set only by CheckEvent; gates the per-second countdown in Update and the button click.
    /// </summary>
    [HideInInspector] public bool isActive;

    [Header("General Parameters")]
    [SerializeField] private int levelKey;
    [SerializeField] private int requiredLevel;
    /// <summary>
    /// Both durations are in days, as they go through TimeSpan.FromDays.
    /// </summary>
    [SerializeField] private float eventDuration;
    [SerializeField] private float cooldownDuration;

    [Header("General References")]
    [SerializeField] private GameObject catRescueButtonObj;
    [SerializeField] private Image catRescueButtonImage;
    /// <summary>
    /// Holds one sprite per cat, so its length is also the cat count; once catIndex reaches it, the
    /// event stays inactive.
    /// </summary>
    [SerializeField] private Sprite[] catRescueButtonSprites;

    [Header("Field References")]
    [SerializeField] private GameObject boosterCatRescueHolder;
    /// <summary>
    /// Parallel to questCompleteTickAnim; slot i stands for the i-th completed quest of the current
    /// cat.
    /// </summary>
    [SerializeField] private GameObject[] questCompleteTickObj;
    [SerializeField] private Animator[] questCompleteTickAnim;
    [SerializeField] private GameObject[] levelLabel;
    /// <summary>
    /// One cross per loss, parallel to milkCrossesAnim; BurnLife clears the losses on the third.
    /// </summary>
    [SerializeField] private GameObject[] milkCrosses;
    [SerializeField] private Animator[] milkCrossesAnim;

    [Header("UI References")]
    public Text timerText;
    public Text progressionText;

    private int currentLevel;
    private DateTime endDate;
    private DateTime nextDate;
    /// <summary>
    /// Latch that lets IsRescueComplete report true only once per object lifetime.
    /// </summary>
    private bool completion;
    /// <summary>
    /// Set by ShowLose and ShowWin, then consumed and cleared by ShowAnimation.
    /// </summary>
    private bool showLose;
    private bool showWin;

    [HideInInspector] public bool catRescueMode;    
    /// <summary>
    /// Wins for the current cat; 10 completes the cat.
    /// </summary>
    [HideInInspector] public int currentProgress;
    [HideInInspector] public int catIndex;
    [HideInInspector] public int loseCount;
    /// <summary>
    /// Number of presents already claimed, compared against GetTickIndex.
    /// </summary>
    [HideInInspector] public int presentIndex;

    /// <summary>
    /// The lambda is kept in a field so that OnDestroy can unsubscribe the same delegate instance.
    /// </summary>
    private C_CutScene.CutSceneEnded onIntroCutSceneEnded;

    /// <summary>
    /// Progress thresholds that each unlock a present; for example, 6 wins has passed 2 and 6.
    /// </summary>
    private int[] levels = new int[3] { 2, 6, 10 };
    /// <summary>
    /// timer starts equal to timeTick, so the first active Update refreshes the text at once.
    /// </summary>
    private float timeTick = 1f, timer = 1;
    public static CatRescue Instance 
    {
        get;
        private set;
    }
    private void Awake()
    {
        // The first instance is kept, and later instances do not replace it.
        if (Instance == null) Instance = this;

        // Read once here, so eligibility uses the level at load time; LevelProgress.Instance must
        // already exist.
        currentLevel = LevelProgress.Instance.currentLevel;

        currentProgress = PlayerPrefs.GetInt("CURRENT_RESCUE_PROGRESS", 0);
        catIndex = PlayerPrefs.GetInt("CURRENT_RESCUE_INDEX", 0);
        loseCount = PlayerPrefs.GetInt("CURRENT_RESCUE_LOSE", 0);
        presentIndex = PlayerPrefs.GetInt("CURRENT_RESCUE_PRESENT", 0);
    }
    private void Start()
    {
        C_HomeState.OnHomeStateChanged += CheckIfRescueComplete;
        onIntroCutSceneEnded = _cutSceneId =>
        {   
            // Only these intro cut scenes, for cat indices 0 to 2, open the event when they end.
            if (_cutSceneId == "EVENTSTART_RESCUECAT#0" || _cutSceneId == "EVENTSTART_RESCUECAT#1" || _cutSceneId == "EVENTSTART_RESCUECAT#2")
            {
                Show();
            }
        };
        C_CutScene.OnCutSceneEnded += onIntroCutSceneEnded;
    }
    private void OnDestroy()
    {
        C_HomeState.OnHomeStateChanged -= CheckIfRescueComplete;
        C_CutScene.OnCutSceneEnded -= onIntroCutSceneEnded;
    }
    public bool IsEligible()
    {
        return currentLevel >= requiredLevel;
    }
    private void OnEnable()
    {
        timerText.text = "--:--";
       
        CheckEvent();
    }
    private void OnDisable()
    {
        
    }
    private void Update()
    {
        timer += Time.deltaTime;

        // Runs at most once per second, and only while the event is active.
        if (timer >= timeTick && isActive)
        {
            timer = 0;
            TimeSpan timeSpan = endDate - DateTime.Now;
            
            // Durations above one hour show total hours; for example, 1 day 2 h 5 min 9 s gives
            // "26:05:09", while 45 min 3 s gives "45:03".
            if (timeSpan.TotalHours > 1)
                timerText.text = string.Format("{0}:{1:00}:{2:00}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);  
            else  
                timerText.text = string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);           
         
            // On expiry, CheckEvent reparses the stored end date, finds it passed and resets the
            // event.
            if (timeSpan.TotalSeconds <= 0)
            {
                timerText.text = "--:--";

                CheckEvent();
            }
        }
    }
    /// <summary>
    /// Decides whether the event is running and refreshes the button. The string "0" is the marker
    /// for "no date stored" in both date keys. Dates are saved with ToString and read back with
    /// DateTime.Parse, both in the invariant culture, so a change of device culture still reads them.
    /// </summary>
    private void CheckEvent()
    {
        string endDateString = PlayerPrefs.GetString("CATRESCUE_ENDDATE", "0");
        string nextDateString = PlayerPrefs.GetString("CATRESCUE_NEXTDATE", "0");

        if (currentLevel >= requiredLevel)
        {
            if (catIndex < catRescueButtonSprites.Length)
            {
                if (endDateString == "0")
                {
                    if (nextDateString == "0")
                    {
                        // A fresh event is possible only when no dates are stored, and then only
                        // from Friday to Sunday.
                        if (DateTime.Today.DayOfWeek == DayOfWeek.Friday || DateTime.Today.DayOfWeek == DayOfWeek.Saturday || DateTime.Today.DayOfWeek == DayOfWeek.Sunday)
                        {
                            isActive = true;

                            endDate = DateTime.Now + TimeSpan.FromDays(eventDuration);
                            PlayerPrefs.SetString("CATRESCUE_ENDDATE", endDate.ToString(CultureInfo.InvariantCulture));
                            // The next start is allowed duration plus cooldown after this start;
                            // with 3 and 4 days that is 7 days later, and then only on a Friday to
                            // Sunday again.
                            PlayerPrefs.SetString("CATRESCUE_NEXTDATE", (DateTime.Now + TimeSpan.FromDays(eventDuration + cooldownDuration)).ToString(CultureInfo.InvariantCulture));

                            Debug.Log(DateTime.Parse(PlayerPrefs.GetString("CATRESCUE_ENDDATE"), CultureInfo.InvariantCulture));
                            Debug.Log(DateTime.Parse(PlayerPrefs.GetString("CATRESCUE_NEXTDATE"), CultureInfo.InvariantCulture));

                            // Losses carry over between cats but are cleared whenever a new event
                            // window starts.
                            loseCount = 0;
                            PlayerPrefs.SetInt("CURRENT_RESCUE_LOSE", 0);

                            PlayerPrefs.Save();

                            S_Firebase.Instance.LogCatRescueTriggered();
                        }
                        else isActive = false;
                    }
                    else//# Checking next date here!.
                    {
                        nextDate = DateTime.Parse(PlayerPrefs.GetString("CATRESCUE_NEXTDATE"), CultureInfo.InvariantCulture);

                        // During the cooldown the event stays off, even on a weekend.
                        if (DateTime.Now <= nextDate) isActive = false;
                        else
                        {
                            if (DateTime.Today.DayOfWeek == DayOfWeek.Friday || DateTime.Today.DayOfWeek == DayOfWeek.Saturday || DateTime.Today.DayOfWeek == DayOfWeek.Sunday)
                            {
                                isActive = true;

                                endDate = DateTime.Now + TimeSpan.FromDays(eventDuration);
                                PlayerPrefs.SetString("CATRESCUE_ENDDATE", endDate.ToString(CultureInfo.InvariantCulture));
                                PlayerPrefs.SetString("CATRESCUE_NEXTDATE", (DateTime.Now + TimeSpan.FromDays(eventDuration + cooldownDuration)).ToString(CultureInfo.InvariantCulture));

                                Debug.Log(DateTime.Parse(PlayerPrefs.GetString("CATRESCUE_ENDDATE"), CultureInfo.InvariantCulture));
                                Debug.Log(DateTime.Parse(PlayerPrefs.GetString("CATRESCUE_NEXTDATE"), CultureInfo.InvariantCulture));

                                loseCount = 0;
                                PlayerPrefs.SetInt("CURRENT_RESCUE_LOSE", 0);

                                PlayerPrefs.Save();

                                S_Firebase.Instance.LogCatRescueTriggered();
                            }
                            else isActive = false;
                        }
                    }
                }
                else//# Checking end date here!.
                {
                    endDate = DateTime.Parse(PlayerPrefs.GetString("CATRESCUE_ENDDATE"), CultureInfo.InvariantCulture);

                    if (DateTime.Now <= endDate)
                    {
                        // Below 10 wins the running event stays active.
                        if (currentProgress < 10)
                        {
                            isActive = true;
                        }
                        else
                        {
                            // The end cut scene plays at most once per cat; CheckIfRescueComplete
                            // shares the same flag.
                            if (PlayerPrefs.GetInt("EVENTEND_RESCUECAT#" + catIndex, 0) == 0)
                            {
                                C_CutScene.Instance.StartCutScene("EVENTEND_RESCUECAT#" + catIndex);

                                PlayerPrefs.SetInt("EVENTEND_RESCUECAT#" + catIndex, 1);
                                PlayerPrefs.Save();
                            }

                            // The next cat begins with the end date cleared but the next date
                            // kept, so the recursive CheckEvent takes the next date branch and
                            // stays inactive until the cooldown passes.
                            catIndex++;
                            PlayerPrefs.SetInt("CURRENT_RESCUE_INDEX", catIndex);

                            PlayerPrefs.SetString("CATRESCUE_ENDDATE", "0");
                            currentProgress = 0;
                            PlayerPrefs.SetInt("CURRENT_RESCUE_PROGRESS", currentProgress);
                            presentIndex = 0;
                            PlayerPrefs.SetInt("CURRENT_RESCUE_PRESENT", presentIndex);
                            PlayerPrefs.Save();

                            isActive = false;
                            CheckEvent();
                        }
                    }
                    else
                    {
                        // The window expired before the cat was finished, so progress, losses and
                        // presents reset; the cat index stays, and the same cat is offered in the
                        // next window.
                        PlayerPrefs.SetString("CATRESCUE_ENDDATE", "0");
                        currentProgress = 0;
                        PlayerPrefs.SetInt("CURRENT_RESCUE_PROGRESS", currentProgress);
                        loseCount = 0;
                        PlayerPrefs.SetInt("CURRENT_RESCUE_LOSE", loseCount);
                        presentIndex = 0;
                        PlayerPrefs.SetInt("CURRENT_RESCUE_PRESENT", presentIndex);
                        PlayerPrefs.Save();

                        isActive = false;
                        CheckEvent();
                    }
                }
            }
            else isActive = false;
        }
        else isActive = false;

        // When isActive is true, catIndex has already passed the bounds check in the active
        // branch.
        if (isActive) catRescueButtonImage.sprite = catRescueButtonSprites[catIndex];

        if (isActive) progressionText.text = currentProgress.ToString() + "/10";
        else progressionText.text = string.Empty;

        catRescueButtonObj.SetActive(isActive);

        // Every check ends by writing the profile and refreshing counters, whether or not anything
        // changed.
        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();
    }
    /// <summary>
    /// Counts how many thresholds currentProgress has reached; for example, progress 7 gives 2.
    /// </summary>
    public int GetTickIndex()
    {
        int index = 0;
        for (int i = 0; i < levels.Length; ++i)
        {
            if (currentProgress >= levels[i]) index++;
        }
        return index;
    }
    /// <summary>
    /// Not followed by PlayerPrefs.Save, so the write relies on a later save.
    /// </summary>
    public void PresentAcquired()
    {
        presentIndex++;
        PlayerPrefs.SetInt("CURRENT_RESCUE_PRESENT", presentIndex);

        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();
    }
    public void IncreaseProgress()
    {
        currentProgress++;
        PlayerPrefs.SetInt("CURRENT_RESCUE_PROGRESS", currentProgress);

        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();
    }
    /// <summary>
    /// True only if a present is still unclaimed and the step from old to new progress crosses a
    /// threshold; for example, progress 6 with old 5, new 6 and present 1 gives 2 &gt; 1, and 6 is
    /// crossed. GetTickIndex uses currentProgress, not _newProgress.
    /// </summary>
    public bool IsGettingReward(int _oldProgress, int _newProgress, int _presentIndex)
    {
        if (GetTickIndex() <= _presentIndex) return false;

        for (int i = 0; i < levels.Length; ++i)
        {
            if (_oldProgress < levels[i] && _newProgress >= levels[i]) return true;
        }
        return false;
    }
    private void CheckIfRescueComplete(C_HomeState.HomeState _homeState)
    {
        // Checked only when the home state becomes Home.
        if (_homeState == C_HomeState.HomeState.Home)
        {
            if (IsRescueComplete())
            {                
                if (PlayerPrefs.GetInt("EVENTEND_RESCUECAT#" + catIndex, 0) == 0)
                {
                    C_CutScene.Instance.StartCutScene("EVENTEND_RESCUECAT#" + catIndex);

                    PlayerPrefs.SetInt("EVENTEND_RESCUECAT#" + catIndex, 1);
                    PlayerPrefs.Save();
                }
            }          
        }
    }
    public bool IsRescueComplete()
    {
        // After the first true, this returns false for the rest of the object's life, even with
        // progress still at 10.
        if (completion == false && (currentProgress >= 10))
        {
            completion = true;

            return true;
        }
        return false;
    }
    public void CatRescueButtonOnClick()
    {
        if (!isActive) return;

        if (AudioAssistant.Instance) AudioAssistant.Instance.PlayClickClip();

        // The first click for each cat plays its intro; the cut scene-ended handler from Start
        // then calls Show.
        if (PlayerPrefs.GetInt("CATRESCUE_INTRO_WATCHED#" + catIndex, 0) == 0)
        {
            C_CutScene.Instance.StartCutScene("EVENTSTART_RESCUECAT#" + catIndex);

            PlayerPrefs.SetInt("CATRESCUE_INTRO_WATCHED#" + catIndex, 1);
            PlayerPrefs.Save();
        }
        else
        {
            Show();
        }
    }
    public void Show()
    {
        if (currentLevel >= requiredLevel)
        {          
            if (currentProgress < 10)
            {
                if (catIndex < catRescueButtonSprites.Length)
                {
                    // Animation stuff here!
                    for (int i = 0; i < questCompleteTickObj.Length; ++i)
                    {
                        // Earlier ticks appear in their settled Default state; ShowAnimation
                        // animates the newest one later.
                        if (i < currentProgress)
                        {
                            questCompleteTickObj[i].SetActive(true);
                            questCompleteTickAnim[i].Play("Default");
                        }
                        else questCompleteTickObj[i].SetActive(false);
                    }
                    for (int i = 0; i < levelLabel.Length; ++i)
                    {
                        // Labels stay visible only for quests not yet completed.
                        if (i < currentProgress) levelLabel[i].SetActive(false);
                        else levelLabel[i].SetActive(true);
                    }
                    for (int i = 0; i < milkCrosses.Length; ++i)
                    {
                        // One cross per loss, so at most two are shown before BurnLife resets.
                        if (i < loseCount)
                        {
                            milkCrosses[i].SetActive(true);
                            milkCrossesAnim[i].Play("Default");
                        }                           
                        else milkCrosses[i].SetActive(false);
                    }

                    catRescueMode = true;
                    boosterCatRescueHolder.SetActive(true);

                    // For example, levelKey 500, cat 1 and progress 3 select design 514; each cat
                    // gets a block of 10.
                    LevelAssistant.SelectDesign(levelKey + (catIndex * 10) + currentProgress + 1);

                    // Invoke calls the method by name after 3.25 seconds, so renaming
                    // ShowAnimation also requires updating this string.
                    Invoke("ShowAnimation", 3.25f);
                }
            }
        }
    }
    private void ShowAnimation()
    {
        if (showWin)
        {
            showWin = false;

            for (int i = 0; i < questCompleteTickObj.Length; ++i)
            {
                // Runs after IncreaseProgress, so the newest tick sits at currentProgress - 1.
                if (i == currentProgress - 1) questCompleteTickAnim[i].Play("Appear");
            }
        }
        if (showLose)
        {
            showLose = false;

            for (int i = 0; i < milkCrosses.Length; ++i)
            {
                // After BurnLife the newest cross sits at loseCount - 1; after a reset to 0 no
                // cross matches.
                if (i == loseCount - 1) milkCrossesAnim[i].Play("Appear");
            }
        }
    }
    public void CatRescueModeoff()
    {
        catRescueMode = false;

        boosterCatRescueHolder.SetActive(false);
    }
    public void BurnLife()
    {
        // On the third loss both counters go back to 0; for example, 2 losses plus this one clears
        // progress too.
        loseCount++;

        if(loseCount >= 3)
        {
            loseCount = 0;
            currentProgress = 0;
            PlayerPrefs.SetInt("CURRENT_RESCUE_PROGRESS", currentProgress);
        }

        PlayerPrefs.SetInt("CURRENT_RESCUE_LOSE", loseCount);

        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();
    }
    /// <summary>
    /// Only sets a flag; the cross animation plays at the next delayed ShowAnimation.
    /// </summary>
    public void ShowLose()
    {
        showLose = true;
    }
    public void ShowWin()
    {
        showWin = true;
    }
}
