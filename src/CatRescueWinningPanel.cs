/*
 * Runs the cat rescue win panel as a chain of tap-driven steps. ShowWinningPanel counts up the
 * coin reward, DoGetCoinStep flies and credits the coins, and DoCatRescueStep advances rescue
 * progress and ticks a level. If a present is earned, DoOpenRewardStep opens it, and
 * HideWinningPanel tears the panel down. Each step removes the continueButton listeners, hides the
 * button while its coroutine runs, and at the end shows the button wired to the next step.
 * oldProgress and oldPresentIndex are captured when the panel opens, and each present check
 * compares them with CatRescue's current values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CatRescueWinningPanel : MonoBehaviour
{
    /// <summary>
    /// Assigned only by the first Awake that finds it empty; later instances keep running but do
    /// not replace it.
    /// </summary>
    public static CatRescueWinningPanel Instance { get; private set; }

    [Header("General Parameters")]
    [SerializeField] private int winningCoinAmount = 0;

    [Header("General References")]
    [SerializeField] private GameObject winningPanelObj;
    [SerializeField] private Animator backgroundAnim;
    [SerializeField] private GameObject levelCompleteStrip;
    [SerializeField] private Text levelCompleteText;
    [SerializeField] private Animator levelCompleteStripAnim;
    [SerializeField] private Text levelCompleteCoinText;
    [SerializeField] private Animator levelCompleteCoinTextAnim;
    [SerializeField] private Button continueButton;
    [SerializeField] private GameObject continueTextObj;
    [SerializeField] private Text continueText;

    [Header("For Cat Rescue")]
    [SerializeField] private GameObject treeObj;
    [SerializeField] private Image catOnTreeImage;
    [SerializeField] private Sprite[] catOnTreeSprites;
    [SerializeField] private GameObject[] questCompleteTickObj;
    [SerializeField] private Animator[] questCompleteTickAnim;
    [SerializeField] private GameObject[] levelLabel;

    [Header("For Reward Opening")]
    [SerializeField] private GameObject present;
    [SerializeField] private Image presentBox;
    [SerializeField] private Image presentCover;
    [SerializeField] private Sprite[] presentBoxSprites;
    [SerializeField] private Sprite[] presentCoverSprites;
    [SerializeField] private Animator presentAnim;
    [SerializeField] private GameObject presentRewardText;
    [SerializeField] private GameObject[] presentRewards;
    [SerializeField] private RewardContent[] smallPresentContent;
    [SerializeField] private RewardContent[] mediumPresentContent;
    [SerializeField] private RewardContent[] largePresentContent;
    [SerializeField] private RewardContentSprite[] pawtraitSprites;

    [Header("Other")]
    [SerializeField] private ParticleSystem starbust;
    [SerializeField] private ParticleSystem presentStarbust;
    [SerializeField] private ParticleSystem coinBurst;
    [SerializeField] private ParticleSystem coinBarStarbust;
    [SerializeField] private Animator oliveAnim;
    [SerializeField] private Animator oliveFaceAnim;
    [SerializeField] private Sprite coinSprite;
    [SerializeField] private RectTransform coinBarRectTransform;

    [HideInInspector]
    public int moveBonus = 0;
    [HideInInspector]
    public bool moveBonusDone = false;

    /// <summary>
    /// Indexed by GetTickIndex() - 1, like presentBoxSprites, presentCoverSprites, presentRewards
    /// and pawtraitSprites, so every per-present array must share this small, medium, large order.
    /// </summary>
    private List<RewardContent[]> pawtraitPresents = new List<RewardContent[]>();

    /// <summary>
    /// Snapshot taken before IncreaseProgress runs, so IsGettingReward can compare progress before
    /// and after the rescue step.
    /// </summary>
    private int oldProgress;
    private int oldPresentIndex;
    private int totalReward;

    private void Awake()
    {
        if (!Instance)
        {
            Instance = this;
        }

        // The order of these Add calls defines the index mapping: tick index 1 selects
        // smallPresentContent, 2 medium, 3 large.
        pawtraitPresents.Add(smallPresentContent);
        pawtraitPresents.Add(mediumPresentContent);
        pawtraitPresents.Add(largePresentContent);
    }

    public void SetMoveBonus(int _moveBonus)
    {
        if (!moveBonusDone)
        {
            moveBonusDone = true;
            moveBonus = _moveBonus;
        }
    }

    public void HideWinningPanel()
    {
        Debug.Log("Hide Winning Panel");
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayClickClip();
        }
        // Listeners are cleared first so a repeated tap during teardown cannot run it again.
        continueButton.onClick.RemoveAllListeners();

        SessionAssistant.main.Quit();
        FieldCoinBar.Instance.HideFieldCoinBar();

        winningPanelObj.SetActive(false);
        continueText.text = string.Empty;
        continueTextObj.SetActive(false);
        backgroundAnim.Play("Default", 0, 0f);
        // Cleared so the next win can accept a fresh move bonus through SetMoveBonus.
        moveBonusDone = false;

        // Uses the same snapshot comparison as the step coroutines; when a present was shown,
        // hides the reward object that DoOpenRewardStepCorou enabled at the same tick index.
        if (CatRescue.Instance.IsGettingReward(oldProgress, CatRescue.Instance.currentProgress, oldPresentIndex))
        {
            presentRewardText.SetActive(false);
            presentRewards[CatRescue.Instance.GetTickIndex() - 1].SetActive(false);
        }
        FieldAssistant.main.RemoveField();

        CatRescue.Instance.ShowWin();
    }

    private void RestartCatRescue()
    {
        CatRescue.Instance.CatRescueButtonOnClick();
    }

    public void DoCatRescueStep()
    {
        Debug.Log("Do Cat Rescue");
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayClickClip();
        }
        // Removing listeners and hiding the button keeps a second tap from starting this coroutine
        // twice.
        continueButton.onClick.RemoveAllListeners();
        continueTextObj.SetActive(false);
        continueButton.gameObject.SetActive(false);

        StartCoroutine(DoCatRescueStepCorou());
    }

    IEnumerator DoCatRescueStepCorou()
    {
        // Progress rises before the loop, so currentProgress - 1 is the slot of the level just
        // completed.
        CatRescue.Instance.IncreaseProgress();

        // Only the first slot at or past currentProgress - 1 is ticked, then the loop breaks.
        // Example: progress goes from 2 to 3, so slot 2 gets its tick and its label is hidden. If
        // currentProgress - 1 reaches questCompleteTickObj.Length, no slot is ticked.
        for (int i = 0; i < questCompleteTickObj.Length; i++)
        {
            if (i >= CatRescue.Instance.currentProgress - 1)
            {
                levelLabel[i].SetActive(false);
                questCompleteTickObj[i].SetActive(true);
                questCompleteTickAnim[i].Play("Appear", 0, 0f);
                break;
            }
        }

        oliveAnim.Play("Clapping");
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayCheerClip();
        }

        yield return new WaitForSeconds(1f);

        // Evaluated after IncreaseProgress, against the snapshot taken when the panel opened.
        if (CatRescue.Instance.IsGettingReward(oldProgress, CatRescue.Instance.currentProgress, oldPresentIndex))
        {
            yield return new WaitForSeconds(0.5f);

            levelCompleteStripAnim.Play("Hide");
            // After 0.5 s the strip's animator is reset to Appear and the strip is deactivated, so
            // the next show starts from that state.
            StartCoroutine(DelayDeactive(levelCompleteStrip, 0.5f, "Appear", levelCompleteStripAnim));

            yield return new WaitForSeconds(0.75f);

            oliveAnim.Play("Clapping");
            if (AudioAssistant.Instance)
            {
                AudioAssistant.Instance.PlayCheerClip();
            }

            presentRewardText.SetActive(true);

            // The box and cover sprites are picked by the same tick index that later selects the
            // reward contents.
            presentBox.sprite = presentBoxSprites[CatRescue.Instance.GetTickIndex() - 1];
            presentCover.sprite = presentCoverSprites[CatRescue.Instance.GetTickIndex() - 1];

            if (AudioAssistant.Instance)
            {
                AudioAssistant.Instance.PlayLevelBonusClip();
            }
            present.SetActive(true);
            presentAnim.Play("Appear", 0, 0f);

            yield return new WaitForSeconds(1f);

            continueText.text = "Tap to open present!";
        }
        else
        {
            yield return new WaitForSeconds(1f);

            continueText.text = "Tap to continue";
        }

        oliveAnim.Play("Hooray");
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayCheerClip();
        }

        continueTextObj.SetActive(true);
        continueButton.gameObject.SetActive(true);
        // The condition is checked again here to choose which step the next tap starts.
        if (CatRescue.Instance.IsGettingReward(oldProgress, CatRescue.Instance.currentProgress, oldPresentIndex))
        {
            continueButton.onClick.AddListener(DoOpenRewardStep);
        }
        else
        {
            continueButton.onClick.AddListener(HideWinningPanel);
        }

    }

    public void DoOpenRewardStep()
    {
        Debug.Log("Open Reward");
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayClickClip();
        }

        continueButton.onClick.RemoveAllListeners();
        continueTextObj.SetActive(false);
        continueButton.gameObject.SetActive(false);

        StartCoroutine(DoOpenRewardStepCorou());
    }

    IEnumerator DoOpenRewardStepCorou()
    {
        oliveAnim.Play("Hooray");
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayRewardOpenClip();
        }
        presentAnim.Play("Open");
        // The present is hidden 2 s after opening and its animator is reset to Default, while the
        // reveal below carries on.
        StartCoroutine(DelayDeactive(present, 2f, "Default", presentAnim));

        yield return new WaitForSeconds(1.5f);

        presentStarbust.Play();

        yield return new WaitForSeconds(0.75f);

        // Runs 2.25 s after opening, so the present object is already hidden when its reward
        // appears.
        presentRewards[CatRescue.Instance.GetTickIndex() - 1].SetActive(true);
        CatRescue.Instance.PresentAcquired();

        oliveAnim.Play("Clapping");
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayCheerClip();
        }

        // Subscribed before any Fly call and removed 1.5 s later, so only arrivals reported within
        // that window trigger OnAllRescueRewardReach.
        FieldFlyingObjectPool.Instance.OnAllReach += OnAllRescueRewardReach;

        // Each content entry is granted and launched separately. A life entry calls Refuel instead
        // of adding an amount, and other items add their amount through the CurrentUser indexer.
        for (int i = 0; i < pawtraitPresents[CatRescue.Instance.GetTickIndex() - 1].Length; i++)
        {
            if (pawtraitPresents[CatRescue.Instance.GetTickIndex() - 1][i].reward == ItemID.life)
            {
                CurrentUser.main.lifeSystem.Refuel();
            }
            else
            {
                CurrentUser.main[pawtraitPresents[CatRescue.Instance.GetTickIndex() - 1][i].reward] += pawtraitPresents[CatRescue.Instance.GetTickIndex() - 1][i].amount;
            }

            if (AudioAssistant.Instance)
            {
                AudioAssistant.Instance.PlayRewardRevealClip();
            }
            // The third argument grows with the tick index: 2, 5 and 8 for ticks 1 to 3.
            FieldFlyingObjectPool.Instance.Fly
                (
                    present.GetComponent<RectTransform>().position,
                    FieldCoinBar.Instance.GetCoinBarRectTransform().position,
                    3 * CatRescue.Instance.GetTickIndex() - 1,
                    new Vector2(120f, 120f),
                    pawtraitSprites[CatRescue.Instance.GetTickIndex() - 1].sprites
                );
        }

        yield return new WaitForSeconds(1.5f);

        FieldFlyingObjectPool.Instance.OnAllReach -= OnAllRescueRewardReach;

        continueText.text = "Tap to continue";
        continueTextObj.SetActive(true);
        continueButton.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.25f);

        // The listener is attached 0.25 s after the button reappears, so taps in that window do
        // nothing.
        continueButton.onClick.AddListener(HideWinningPanel);
    }

    private void OnAllRescueRewardReach()
    {
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayStarBarBust();
        }
        FieldCoinBar.Instance.Wobble();
        FieldCoinBar.Instance.PlayStarbust();
    }

    public void ShowWinningPanel()
    {
        Debug.Log("Show Winning Panel");
        // Clears listeners left from an earlier panel before the new chain starts.
        continueButton.onClick.RemoveAllListeners();

        StartCoroutine(ShowWinningPanelCorou());
    }

    IEnumerator ShowWinningPanelCorou()
    {
        // Slots below currentProgress show ticks and hide labels, and the rest do the opposite.
        // Example: progress 2 ticks slots 0 and 1.
        for (int i = 0; i < questCompleteTickObj.Length; i++)
        {
            if (i < CatRescue.Instance.currentProgress)
            {
                questCompleteTickObj[i].SetActive(true);
            }
            else
            {
                questCompleteTickObj[i].SetActive(false);
            }
        }

        for (int i = 0; i < levelLabel.Length; i++)
        {
            if (i < CatRescue.Instance.currentProgress)
            {
                levelLabel[i].SetActive(false);
            }
            else
            {
                levelLabel[i].SetActive(true);
            }
        }

        // catIndex selects the tree sprite and must be within catOnTreeSprites.
        catOnTreeImage.sprite = catOnTreeSprites[CatRescue.Instance.catIndex];

        treeObj.SetActive(true);

        winningPanelObj.SetActive(true);
        backgroundAnim.Play("Appear", 0, 0f);

        FieldCoinBar.Instance.ShowFieldCoinBar();

        oliveAnim.Play("Clapping");
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayCheerClip();
        }

        levelCompleteCoinText.text = "0";

        // Captured before any step changes progress, so the present checks compare against the
        // state at panel open.
        oldProgress = CatRescue.Instance.currentProgress;
        oldPresentIndex = CatRescue.Instance.presentIndex;

        // The label is one above the stored progress: progress 0 reads "Cat Rescue Level 1".
        levelCompleteText.text = "Cat Rescue Level " + (CatRescue.Instance.currentProgress + 1).ToString();

        yield return new WaitForSeconds(1f);

        levelCompleteStrip.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        // Read after the opening delays, so a move bonus set by then is included.
        totalReward = moveBonus + winningCoinAmount;

        // Counts up from the "0" set earlier to totalReward over 0.5 s, and the step waits for it
        // to finish. Example: 150 shows "75" halfway, since SmoothStep(0, 1, 0.5) is 0.5.
        yield return StartCoroutine(LerpCoinAmount(levelCompleteCoinText, int.Parse(levelCompleteCoinText.text), totalReward, 0.5f));

        levelCompleteCoinTextAnim.Play("Wobble", 0, 0f);
        // Sets the exact figure after the count-up ends.
        levelCompleteCoinText.text = totalReward.ToString();

        yield return new WaitForSeconds(0.5f);

        continueText.text = "Tap to continue";
        continueTextObj.SetActive(true);
        continueButton.gameObject.SetActive(true);
        continueButton.onClick.AddListener(DoGetCoinStep);
    }

    public void OnCoinAllReach()
    {
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayStarBarBust();
        }
        coinBarStarbust.Play();
        FieldCoinBar.Instance.Wobble();
    }

    public void DoGetCoinStep()
    {
        Debug.Log("Do Get Coin");
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayClickClip();
        }
        continueButton.onClick.RemoveAllListeners();
        continueTextObj.SetActive(false);
        continueButton.gameObject.SetActive(false);

        StartCoroutine(DoGetCoinStepCorou());
    }

    IEnumerator DoGetCoinStepCorou()
    {
        // Paired with the unsubscribe 2 s later, so OnCoinAllReach runs only for arrivals reported
        // in that span.
        FieldFlyingObjectPool.Instance.OnAllReach += OnCoinAllReach;

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayCoinCountingShot(1f, 0.1f);
        }

        FieldFlyingObjectPool.Instance.Fly
            (
                 levelCompleteCoinText.GetComponent<RectTransform>().position,
                 coinBarRectTransform.position,
                 20,
                 new Vector2(130f, 130f),
                 coinSprite
            );

        // Not awaited, so the label counts down from totalReward to 0 while the coins fly.
        StartCoroutine(LerpCoinAmount(levelCompleteCoinText, totalReward, 0, 1f));

        yield return new WaitForSeconds(1f);

        // Coins are credited after the first second, then the profile is saved and counters
        // refreshed.
        CurrentUser.main[ItemID.coin] += totalReward;
        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();

        yield return new WaitForSeconds(1f);

        FieldFlyingObjectPool.Instance.OnAllReach -= OnCoinAllReach;

        continueText.text = "Tap to continue";
        continueTextObj.SetActive(true);
        continueButton.gameObject.SetActive(true);
        // Leads to the rescue step, which must come after the coin step because it advances
        // progress.
        continueButton.onClick.AddListener(DoCatRescueStep);
    }

    public void SetCoinBurst(bool _active)
    {
        if(_active)
        {
            coinBurst.Play();
        }
        else
        {
            coinBurst.Stop();
        }
    }

    #region Private Method
    /// <summary>
    /// The animator state is replayed from time 0 only when both a state name and an animator are
    /// given, and the object is deactivated in every case.
    /// </summary>
    IEnumerator DelayDeactive(GameObject _gameObject, float _delay, string _stateToPlay = null, Animator _objectAnim = null)
    {
        yield return new WaitForSeconds(_delay);
        if (!string.IsNullOrEmpty(_stateToPlay) && _objectAnim != null)
        {
            _objectAnim.Play(_stateToPlay, 0, 0f);
        }
        _gameObject.SetActive(false);
    }

    /// <summary>
    /// Because SmoothStep clamps its third argument, the final frame sets exactly _final even when
    /// i passes 1. With a zero duration the rate is infinite, so the first frame jumps straight to
    /// _final.
    /// </summary>
    IEnumerator LerpFillAmount(Image _image, float _ori, float _final, float _lerpDuration)
    {
        float i = 0;
        float rate = 1 / _lerpDuration;

        while (i < 1)
        {
            i += Time.deltaTime * rate;
            _image.fillAmount = Mathf.Lerp(_ori, _final, Mathf.SmoothStep(0, 1, i));
            yield return null;
        }
    }

    /// <summary>
    /// Uses the same easing as LerpFillAmount, but the value is rounded to a whole number for
    /// display, e.g. 74.6 shows as "75".
    /// </summary>
    IEnumerator LerpCoinAmount(Text _text, int _ori, int _final, float _lerpDuration)
    {
        float i = 0;
        float rate = 1 / _lerpDuration;
        float value = 0f;

        while (i < 1)
        {
            i += Time.deltaTime * rate;
            value = Mathf.Lerp(_ori, _final, Mathf.SmoothStep(0, 1, i));
            _text.text = value.ToString("0");
            yield return null;
        }
    }
    #endregion
}
