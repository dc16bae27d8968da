/*
 * Runs the end-of-level victory sequence as a chain of tap-to-advance steps. ShowWinningPanel
 * counts up the coin reward and hooks the continue button to DoGetCoinStep; each later step clears
 * the button's listeners, hides it, plays its animations and sounds, grants items to
 * CurrentUser.main and saves the profile, then shows the button again with one listener for the
 * next step. The order is coins, painting (with an optional present opening), bank vault, level
 * bonus, congratulations and finally HideWinningPanel, and a step is skipped when its needDo flag,
 * captured at show time, is false. The steps share oldProgress, totalReward, moveBonus and those
 * flags, so each step's coroutine relies on values set by earlier ones.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Yurowm.GameCore;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reached through the static Instance; only the first Awake claims it, so a later copy still runs
/// its own Awake but is not returned by Instance.
/// </summary>
public class WinningPanel : MonoBehaviour
{

    [Header("General Parameters")]
    [SerializeField]
    private int winningCoinAmount;

    [Header("General References")]
    [SerializeField]
    private GameObject winningPanelObj;
    [SerializeField]
    private Animator backgroundAnim;
    [SerializeField]
    private GameObject levelCompleteStrip;
    [SerializeField]
    private Text levelCompleteText;
    [SerializeField]
    private Animator levelCompleteStripAnim;
    [SerializeField]
    private Text levelCompleteCoinText;
    [SerializeField]
    private Animator levelCompleteCoinTextAnim;
    [SerializeField]
    private Button continueButton;
    [SerializeField]
    private GameObject continueTextObj;
    [SerializeField]
    private Text continueText;

    [Header("For Bank Vault")]
    [SerializeField]
    private GameObject bankVaultStrip;
    [SerializeField]
    private Animator bankVaultStripAnim;
    [SerializeField]
    private Animator bankVaultAmountAnim;
    [SerializeField]
    private Text bankVaultDescription;
    [SerializeField]
    private Text bankVaultAmount;

    [Header("For Cat Painting")]
    [SerializeField]
    private GameObject paintingEaselObj;
    [SerializeField]
    private Animator paintingEaselAnim;
    [SerializeField]
    private Image paintingEaselImage;
    /// <summary>
    /// Parallel to questCompleteTickAnim: both are indexed by the same loop counter, so the
    /// animator array must be at least as long as this one.
    /// </summary>
    [SerializeField]
    private GameObject[] questCompleteTickObj;
    [SerializeField]
    private Animator[] questCompleteTickAnim;
    [SerializeField]
    private Image painting;
    [SerializeField]
    private GameObject paintingBrush;

    [Header("For Reward Opening")]
    [SerializeField]
    private GameObject present;
    [SerializeField]
    private Image presentBox;
    [SerializeField]
    private Image presentCover;
    /// <summary>
    /// Indexed by GetTickIndex() - 1, like presentCoverSprites, presentRewards, pawtraitPresents
    /// and pawtraitSprites; a tick index of 2 selects element 1 in each.
    /// </summary>
    [SerializeField]
    private Sprite[] presentBoxSprites;
    [SerializeField]
    private Sprite[] presentCoverSprites;
    [SerializeField]
    private Animator presentAnim;
    [SerializeField]
    private GameObject presentRewardText;
    [SerializeField]
    private GameObject[] presentRewards;
    /// <summary>
    /// Added to pawtraitPresents in Awake as element 0, with medium at 1 and large at 2.
    /// </summary>
    [SerializeField]
    private RewardContent[] smallPresentContent;
    [SerializeField]
    private RewardContent[] mediumPresentContent;
    [SerializeField]
    private RewardContent[] largePresentContent;
    [SerializeField]
    private RewardContentSprite[] pawtraitSprites;

    [Header("For Level Bonus")]
    [SerializeField]
    private GameObject levelBonusText;
    [SerializeField]
    private GameObject levelBonusRewardsHolder;

    [Header("For Congratulations")]
    [SerializeField]
    private GameObject winningHolder;

    [Header("Other")]
    [SerializeField]
    private ParticleSystem starbust;
    [SerializeField]
    private ParticleSystem presentStarbust;
    [SerializeField]
    private ParticleSystem paintingStarbust;
    [SerializeField]
    private ParticleSystem bankVaultStarbust;
    [SerializeField]
    private ParticleSystem coinBurst;
    [SerializeField]
    private ParticleSystem starBarStarbust;
    [SerializeField]
    private ParticleSystem coinBarStarbust;
    [SerializeField]
    private Animator bettyAnim;
    [SerializeField]
    private Animator bettyFaceAnim;
    [SerializeField]
    private GameObject bobbyChar;
    [SerializeField]
    private Animator bobbyAnim;
    [SerializeField]
    private Sprite coinSprite;
    [SerializeField]
    private Sprite starSprite;
    [SerializeField]
    private RectTransform starBarRectTransform;

    /// <summary>
    /// Filled by Awake; the entry for the current reward is picked with GetTickIndex() - 1.
    /// </summary>
    List<RewardContent[]> pawtraitPresents = new List<RewardContent[]>();

    /// <summary>
    /// Display slots for the level bonus; rewards beyond the slot count are not shown but are still
    /// granted by DoLevelBonusStepCorou.
    /// </summary>
    [SerializeField]
    private List<LevelBonusReward> levelBonusRewards = new List<LevelBonusReward>();

    /// <summary>
    /// Read once in ShowWinningPanelCorou when totalReward is computed.
    /// </summary>
    [HideInInspector]
    public int moveBonus;
    /// <summary>
    /// Latch that makes SetMoveBonus keep only the first value; HideWinningPanel clears it.
    /// </summary>
    [HideInInspector]
    public bool moveBonusDone;

    /// <summary>
    /// Snapshotted at the start of ShowWinningPanelCorou and then used by each step to pick the
    /// next continue listener.
    /// </summary>
    private bool needDoPainting;
    private bool needDoBankVault;
    private bool needDoLevelBonus;

    /// <summary>
    /// Painting progress before DoPaintingStepCorou increases it; IsGettingReward compares it with
    /// currentProgress to decide whether a present was earned.
    /// </summary>
    private int oldProgress;
    /// <summary>
    /// Coins shown on the level-complete strip and credited in DoGetCoinStepCorou.
    /// </summary>
    private int totalReward;

    public static WinningPanel Instance { get; private set; }

    /// <summary>
    /// Each Awake appends the three content arrays, giving the small, medium, large order that
    /// GetTickIndex() - 1 relies on.
    /// </summary>
    private void Awake()
    {
        if (!Instance)
        {
            Instance = this;
        }

        pawtraitPresents.Add(smallPresentContent);
        pawtraitPresents.Add(mediumPresentContent);
        pawtraitPresents.Add(largePresentContent);
    }

    /// <summary>
    /// Only the first call after a reset is stored: SetMoveBonus(30) followed by SetMoveBonus(50)
    /// leaves moveBonus at 30 until HideWinningPanel clears moveBonusDone.
    /// </summary>
    public void SetMoveBonus(int _moveBonus)
    {
        if (!moveBonusDone)
        {
            moveBonusDone = true;
            moveBonus = _moveBonus;
        }
    }

    /// <summary>
    /// Last step of the chain: puts the panel back in its default state so the next
    /// ShowWinningPanel starts clean, removes the field and saves the profile.
    /// </summary>
    public void HideWinningPanel()
    {
        Debug.Log("Hide Winning Panel");

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayClickClip();
        }

        // Cleared first so the tap that invoked this cannot also trigger a leftover listener.
        continueButton.onClick.RemoveAllListeners();

        SessionAssistant.main.Quit();

        FieldCoinBar.Instance.HideFieldCoinBar();
        FieldStarBar.Instance.HideFieldStarBar();

        winningPanelObj.SetActive(false);
        continueText.text = string.Empty;
        continueTextObj.SetActive(false);
        // Rewinds the background animator to time 0 of its Default state so the next Appear starts
        // from the beginning.
        backgroundAnim.Play("Default", 0, 0f);

        moveBonusDone = false;
        winningHolder.SetActive(false);
        paintingBrush.SetActive(false);

        FieldAssistant.main.RemoveField();

        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();
    }

    /// <summary>
    /// Same pattern as every public step: click sound, clear listeners, hide the continue UI, then
    /// start the coroutine; hiding the button keeps taps during the animation from starting a
    /// second coroutine.
    /// </summary>
    public void DoPaintingStep()
    {
        Debug.Log("Do Painting");

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayClickClip();
        }

        continueButton.onClick.RemoveAllListeners();

        continueTextObj.SetActive(false);
        continueButton.gameObject.SetActive(false);

        StartCoroutine(DoPaintingStepCorou());
    }

    IEnumerator DoPaintingStepCorou()
    {
        // Progress is raised before currentProgress is read below, so the fill animates from the
        // old value to the new one.
        CatPainting.Instance.IncreaseProgress();
        paintingStarbust.Play();

        paintingBrush.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        bettyAnim.Play("Clapping");

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayCheerClip();
        }

        // Target fill is currentProgress * 0.08333; a progress of 6 gives about 0.5. The step
        // waits for the whole 1.5 s lerp.
        yield return StartCoroutine(LerpFillAmount(painting, painting.fillAmount, CatPainting.Instance.currentProgress * 0.08333f, 1.5f));
        yield return new WaitForSeconds(1.25f);

        // Only ticks below GetTickIndex() that are not yet visible get activated and play Appear,
        // so ticks already shown at open time do not replay.
        for (int a = 0; a < questCompleteTickObj.Length; a++)
        {
            if (a < CatPainting.Instance.GetTickIndex() && !questCompleteTickObj[a].activeInHierarchy)
            {
                questCompleteTickObj[a].SetActive(true);
                questCompleteTickAnim[a].Play("Appear", 0, 0f);
            }
        }

        bettyAnim.Play("Hooray");

        // The same IsGettingReward(oldProgress, currentProgress) test is repeated below and in
        // later steps, so it must give the same answer each time within one win.
        if (CatPainting.Instance.IsGettingReward(oldProgress, CatPainting.Instance.currentProgress))
        {
            yield return new WaitForSeconds(1f);
            
            // Easel and strip play Hide now and are deactivated 0.5 s later with their animators
            // reset, so they appear from the start next time.
            paintingEaselAnim.Play("Hide");
            StartCoroutine(DelayDeactive(paintingEaselObj, 0.5f, "Default", paintingEaselAnim));

            levelCompleteStripAnim.Play("Hide");
            StartCoroutine(DelayDeactive(levelCompleteStrip, 0.5f, "Appear", levelCompleteStripAnim));
            yield return new WaitForSeconds(0.75f);

            bettyAnim.Play("Clapping");

            if (AudioAssistant.Instance)
            {
                AudioAssistant.Instance.PlayCheerClip();
            }

            presentRewardText.SetActive(true);
            // Requires GetTickIndex() to be at least 1 in this branch, since the index is
            // GetTickIndex() - 1.
            presentBox.sprite = presentBoxSprites[CatPainting.Instance.GetTickIndex() - 1];
            presentCover.sprite = presentCoverSprites[CatPainting.Instance.GetTickIndex() - 1];

            // Play SFX here
            if (AudioAssistant.Instance)
            {
                AudioAssistant.Instance.PlayLevelBonusClip();
            }

            // Show Present
            present.SetActive(true);
            presentAnim.Play("Play", 0, 0f);

            yield return new WaitForSeconds(1f);

            continueText.text = "Tap to open present!";
        }
        else
        {
            yield return new WaitForSeconds(1f);
            
            continueText.text = "Tap to continue";
        }

        continueTextObj.SetActive(true);
        continueButton.gameObject.SetActive(true);

        // Picks the next step: present opening if earned, otherwise the first of bank vault, level
        // bonus or congratulations whose flag is set.
        if (CatPainting.Instance.IsGettingReward(oldProgress, CatPainting.Instance.currentProgress))
        {
            continueButton.onClick.AddListener(DoOpenRewardStep);
        }
        else if (needDoBankVault)
        {
            continueButton.onClick.AddListener(DoBankVaultStep);
        }
        else if (needDoLevelBonus)
        {
            continueButton.onClick.AddListener(DoLevelBonusStep);
        }
        else
        {
            continueButton.onClick.AddListener(DoCongratStep);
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

    /// <summary>
    /// Timeline after the tap: open animation at 0 s, particles at 1.5 s, reward object at 2.25 s;
    /// the present itself is deactivated by DelayDeactive at 2 s.
    /// </summary>
    IEnumerator DoOpenRewardStepCorou()
    {
        bettyAnim.Play("Hooray");

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayRewardOpenClip();
        }

        presentAnim.Play("Open");
        StartCoroutine(DelayDeactive(present, 2f, "Default", presentAnim));
        yield return new WaitForSeconds(1.5f);
        presentStarbust.Play();
        yield return new WaitForSeconds(0.75f);

        presentRewards[CatPainting.Instance.GetTickIndex() - 1].SetActive(true);

        bettyAnim.Play("Clapping");

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayCheerClip();
        }
        
        // Subscribed before any Fly call so every arrival is heard, and removed after the 1.5 s
        // wait below.
        FieldFlyingObjectPool.Instance.OnAllReach += OnAllPawtraitRewardReach;

        // Grants each entry of the earned present: life entries call Refuel() without the entry
        // amount, all other items are added through the CurrentUser.main indexer.
        for (int a = 0; a < pawtraitPresents[CatPainting.Instance.GetTickIndex() - 1].Length; a++)
        {
            if (pawtraitPresents[CatPainting.Instance.GetTickIndex() - 1][a].reward == ItemID.life)
            {
                CurrentUser.main.lifeSystem.Refuel();
            }
            else
            {
                CurrentUser.main[pawtraitPresents[CatPainting.Instance.GetTickIndex() - 1][a].reward] += pawtraitPresents[CatPainting.Instance.GetTickIndex() - 1][a].amount;
            }

            if (AudioAssistant.Instance)
            {
                AudioAssistant.Instance.PlayRewardRevealClip();
            }

            // Coin entries always fly 10 icons whatever their amount, other items fly one icon per
            // unit: 500 coins sends 10, 3 of an item sends 3; every icon heads for the coin bar.
            FieldFlyingObjectPool.Instance.Fly(present.GetComponent<RectTransform>().position,
                                               FieldCoinBar.Instance.GetCoinBarRectTransform().position,
                                               pawtraitPresents[CatPainting.Instance.GetTickIndex() - 1][a].reward == ItemID.coin ? 10 : pawtraitPresents[CatPainting.Instance.GetTickIndex() - 1][a].amount,
                                                new Vector2(120, 120),
                                                pawtraitSprites[CatPainting.Instance.GetTickIndex() - 1].sprites,
                                                false);
        }

        // Saved once after all entries are granted, not per entry.
        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();

        yield return new WaitForSeconds(1.5f);

        FieldFlyingObjectPool.Instance.OnAllReach -= OnAllPawtraitRewardReach;

        continueText.text = "Tap to continue";

        continueTextObj.SetActive(true);
        continueButton.gameObject.SetActive(true);

        // For this 0.25 s the button is visible but has no listener, so a tap does nothing.
        yield return new WaitForSeconds(0.25f);

        if (needDoBankVault)
        {
            continueButton.onClick.AddListener(DoBankVaultStep);
        }
        else if (needDoLevelBonus)
        {
            continueButton.onClick.AddListener(DoLevelBonusStep);
        }
        else
        {
            continueButton.onClick.AddListener(DoCongratStep);
        }
    }

    /// <summary>
    /// Fired by the flying pool when all pawtrait icons have arrived; wobbles and bursts the coin
    /// bar.
    /// </summary>
    void OnAllPawtraitRewardReach()
    {
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayStarBarBust();
        }

        FieldCoinBar.Instance.Wobble();
        FieldCoinBar.Instance.PlayStarbust();

    }

    public void DoBankVaultStep()
    {
        Debug.Log("Do Bank Vault");

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayClickClip();
        }

        continueButton.onClick.RemoveAllListeners();

        continueTextObj.SetActive(false);
        continueButton.gameObject.SetActive(false);

        StartCoroutine(DoBankVaultStepCorou());
    }

    /// <summary>
    /// Opens by clearing any present UI left by DoOpenRewardStepCorou, then hides the strip and
    /// easel if still active, waiting 0.5 s after each so they leave one after another.
    /// </summary>
    IEnumerator DoBankVaultStepCorou()
    {
        if (CatPainting.Instance.IsGettingReward(oldProgress, CatPainting.Instance.currentProgress))
        {
            presentRewardText.SetActive(false);
            presentRewards[CatPainting.Instance.GetTickIndex() - 1].SetActive(false);
        }

        if (levelCompleteStrip.activeInHierarchy)
        {
            levelCompleteStripAnim.Play("Hide");
            StartCoroutine(DelayDeactive(levelCompleteStrip, 0.5f, "Appear", levelCompleteStripAnim));
            yield return new WaitForSeconds(0.5f);
        }

        if (paintingEaselObj.activeInHierarchy)
        {
            paintingEaselAnim.Play("Hide");
            StartCoroutine(DelayDeactive(paintingEaselObj, 0.5f, "Default", paintingEaselAnim));
            yield return new WaitForSeconds(0.5f);
        }

        // Amounts are read around TopUpBankVault; when they are equal the count-up is skipped and
        // only the bounce plays.
        int oldAmount = BankVault.Instance.currentAmount;
        BankVault.Instance.TopUpBankVault();
        int newAmount = BankVault.Instance.currentAmount;

        // The message is chosen after the top-up, so a top-up that fills the vault shows the full
        // text.
        if (BankVault.Instance.IsFull())
        {
            bankVaultDescription.text = "The Kitten Bank is full! Buy it at Great Price!";
        }
        else
        {
            bankVaultDescription.text = "300 coins added to the Kitty Bank!";
        }

        // Shows the old amount first; LerpCoinAmount counts up to the new one, and the exact final
        // value is written afterwards since the lerp text is rounded per frame.
        bankVaultAmount.text = oldAmount.ToString();

        bankVaultStrip.SetActive(true);

        bettyAnim.Play("Clapping");

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayCheerClip();
        }

        yield return new WaitForSeconds(0.5f);

        if (oldAmount != newAmount)
        {
            if (AudioAssistant.Instance)
            {
                AudioAssistant.Instance.PlayCoinCountingShot();
            }

            yield return StartCoroutine(LerpCoinAmount(bankVaultAmount, oldAmount, newAmount, 1f));
        }
        
        bankVaultStarbust.Play();

        bankVaultAmountAnim.Play("Bounce", 0, 0f);
        bankVaultAmount.text = newAmount.ToString();

        yield return new WaitForSeconds(1f);

        continueText.text = "Tap to continue";

        continueTextObj.SetActive(true);
        continueButton.gameObject.SetActive(true);

        // Level bonus comes next when set, otherwise congratulations.
        if (needDoLevelBonus)
        {
            continueButton.onClick.AddListener(DoLevelBonusStep);
        }
        else
        {
            continueButton.onClick.AddListener(DoCongratStep);
        }
    }

    public void DoLevelBonusStep()
    {
        Debug.Log("Do Level Bonus");

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayClickClip();
        }

        continueButton.onClick.RemoveAllListeners();

        continueTextObj.SetActive(false);
        continueButton.gameObject.SetActive(false);

        StartCoroutine(DoLevelBonusStepCorou());
    }

    /// <summary>
    /// Hides whatever present UI, strip, bank vault strip or easel is still showing, each with its
    /// own 0.5 s wait, before the bonus appears.
    /// </summary>
    IEnumerator DoLevelBonusStepCorou()
    {
        if (CatPainting.Instance.IsGettingReward(oldProgress, CatPainting.Instance.currentProgress))
        {
            presentRewardText.SetActive(false);
            presentRewards[CatPainting.Instance.GetTickIndex() - 1].SetActive(false);
        }

        if (levelCompleteStrip.activeInHierarchy)
        {
            levelCompleteStripAnim.Play("Hide");
            StartCoroutine(DelayDeactive(levelCompleteStrip, 0.5f, "Appear", levelCompleteStripAnim));
            yield return new WaitForSeconds(0.5f);
        }

        if (bankVaultStrip.activeInHierarchy)
        {
            bankVaultStripAnim.Play("Hide");
            StartCoroutine(DelayDeactive(bankVaultStrip, 0.5f, "Appear", bankVaultStripAnim));
            yield return new WaitForSeconds(0.5f);
        }

        if (paintingEaselObj.activeInHierarchy)
        {
            paintingEaselAnim.Play("Hide");
            StartCoroutine(DelayDeactive(paintingEaselObj, 0.5f, "Default", paintingEaselAnim));
            yield return new WaitForSeconds(0.5f);
        }

        // Rewards for the selected level number; needDoLevelBonus was computed from the same
        // levelRewards list with the same number.
        RewardContent[] rewards = DB_LevelReward.Instance.GetLevelBonusRewards(LevelDesign.selected.number);

        levelBonusText.SetActive(true);
        starbust.Play();

        // Fills display slots until rewards or slots run out; coin amounts go into the third SetUp
        // argument and other items into the second, with the unused one left empty.
        for (int a = 0; a < rewards.Length; a++)
        {
            if (a >= levelBonusRewards.Count)
            {
                break;
            }

            if (rewards[a].reward == ItemID.coin)
            {
                levelBonusRewards[a].SetUp(DB_LevelReward.Instance.GetSpriteByReward(rewards[a].reward), string.Empty, rewards[a].amount.ToString());
            }
            else
            {
                levelBonusRewards[a].SetUp(DB_LevelReward.Instance.GetSpriteByReward(rewards[a].reward), rewards[a].amount.ToString(), string.Empty);
            }
        }

        // Play SFX here
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayLevelBonusClip();
        }

        levelBonusRewardsHolder.SetActive(true);

        bettyAnim.Play("Clapping");

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayCheerClip();
        }

        yield return new WaitForSeconds(0.5f);

        FieldFlyingObjectPool.Instance.OnAllReach += OnAllLevelBonusReach;

        // Grants every reward, including those with no display slot; lives use Refuel with the
        // reward amount, other items are added through the indexer.
        for (int a = 0; a < rewards.Length; a++)
        {
            if (rewards[a].reward == ItemID.life)
            {
                CurrentUser.main.lifeSystem.Refuel(rewards[a].amount);
            }
            else
            {
                CurrentUser.main[rewards[a].reward] += rewards[a].amount;
            }

            if (AudioAssistant.Instance)
            {
                AudioAssistant.Instance.PlayCoinCountingShot();
            }

            // Icons start at the present's position and head for the coin bar; coins fly a fixed
            // 10 icons, other items one per unit.
            FieldFlyingObjectPool.Instance.Fly(present.GetComponent<RectTransform>().position,
                                               FieldCoinBar.Instance.GetCoinBarRectTransform().position,
                                               rewards[a].reward == ItemID.coin ? 10 : rewards[a].amount,
                                                new Vector2(120, 120),
                                                DB_LevelReward.Instance.GetSpriteByReward(rewards[a].reward),
                                                false);
        }

        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();

        yield return new WaitForSeconds(1.5f);

        // Arrivals after this unsubscribe no longer trigger OnAllLevelBonusReach.
        FieldFlyingObjectPool.Instance.OnAllReach -= OnAllLevelBonusReach;

        continueText.text = "Tap to continue";

        continueTextObj.SetActive(true);
        continueButton.gameObject.SetActive(true);

        continueButton.onClick.AddListener(DoCongratStep);
    }

    /// <summary>
    /// Same coin bar feedback as OnAllPawtraitRewardReach, used for the level bonus flight.
    /// </summary>
    void OnAllLevelBonusReach()
    {
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayStarBarBust();
        }

        FieldCoinBar.Instance.Wobble();
        FieldCoinBar.Instance.PlayStarbust();

    }

    /// <summary>
    /// Entry to the final congratulations step; its coroutine ends by wiring HideWinningPanel.
    /// </summary>
    public void DoCongratStep()
    {
        Debug.Log("Do Congrat");

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayClickClip();
        }

        continueButton.onClick.RemoveAllListeners();

        continueTextObj.SetActive(false);
        continueButton.gameObject.SetActive(false);

        StartCoroutine(DoCongratStepCorou());
    }

    IEnumerator DoCongratStepCorou()
    {
        if (CatPainting.Instance.IsGettingReward(oldProgress, CatPainting.Instance.currentProgress))
        {
            presentRewardText.SetActive(false);
            presentRewards[CatPainting.Instance.GetTickIndex() - 1].SetActive(false);
        }

        // Refresh on every slot clears the bonus display so a later win starts with empty slots.
        if (levelBonusText.activeInHierarchy)
        {
            levelBonusText.SetActive(false);

            for (int a = 0; a < levelBonusRewards.Count; a++)
            {
                levelBonusRewards[a].GetComponent<LevelBonusReward>().Refresh();
            }

            levelBonusRewardsHolder.SetActive(false);
        }

        if (levelCompleteStrip.activeInHierarchy)
        {
            levelCompleteStripAnim.Play("Hide");
            StartCoroutine(DelayDeactive(levelCompleteStrip, 0.5f, "Appear", levelCompleteStripAnim));
            yield return new WaitForSeconds(0.5f);
        }

        if (bankVaultStrip.activeInHierarchy)
        {
            bankVaultStripAnim.Play("Hide");
            StartCoroutine(DelayDeactive(bankVaultStrip, 0.5f, "Appear", bankVaultStripAnim));
            yield return new WaitForSeconds(0.5f);
        }

        if (paintingEaselObj.activeInHierarchy)
        {
            paintingEaselAnim.Play("Hide");
            StartCoroutine(DelayDeactive(paintingEaselObj, 0.5f, "Default", paintingEaselAnim));
            yield return new WaitForSeconds(0.5f);
        }

        bettyAnim.Play("Clapping");

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayYouWin();
        }

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayCheerClip();
        }
        winningHolder.SetActive(true);
        starbust.Play();

        yield return new WaitForSeconds(0.5f);

        // OnStarReach is attached only while the single star is in flight and removed after the
        // 1.5 s wait.
        FieldFlyingObjectPool.Instance.OnReach += OnStarReach;

        FieldFlyingObjectPool.Instance.Fly(winningHolder.GetComponent<RectTransform>().position,
                                           starBarRectTransform.position,
                                           1,
                                            new Vector2(200, 200),
                                            starSprite,
                                            false);

        yield return new WaitForSeconds(1.5f);

        FieldFlyingObjectPool.Instance.OnReach -= OnStarReach;

        continueText.text = "Tap to continue";

        continueTextObj.SetActive(true);
        continueButton.gameObject.SetActive(true);

        // Final listener: the next tap closes the panel.
        continueButton.onClick.AddListener(HideWinningPanel);
    }

    /// <summary>
    /// Adds one star per arrival and saves the profile immediately, then plays the star bar
    /// feedback.
    /// </summary>
    public void OnStarReach()
    {
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayStarBarBust();
        }

        C_Currency.Instance.Stars++;

        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();

        starBarStarbust.Play();
        FieldStarBar.Instance.Wobble();
    }

    /// <summary>
    /// Entry point of the sequence; clears old listeners before the coroutine wires DoGetCoinStep.
    /// </summary>
    public void ShowWinningPanel()
    {
        Debug.Log("Show Winning Panel");

        continueButton.onClick.RemoveAllListeners();

        StartCoroutine(ShowWinningPanelCorou());
    }

    IEnumerator ShowWinningPanelCorou()
    {
        // Flags are captured here once, so later changes to painting, bank vault or level rewards
        // do not alter this win's chain.
        needDoPainting = CatPainting.Instance.isActive;
        needDoBankVault = BankVault.Instance.isActive;
        needDoLevelBonus = DB_LevelReward.Instance.levelRewards.Any(x => x.level == LevelDesign.selected.number);
        // The bobbyChar object is shown only for level numbers above 1.
        bobbyChar.SetActive(LevelDesign.selected.number > 1);

        winningPanelObj.SetActive(true);
        backgroundAnim.Play("Appear", 0, 0f);

        FieldCoinBar.Instance.ShowFieldCoinBar();
        FieldStarBar.Instance.ShowFieldStarBar();

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayCheerClip();
        }

        // Lower chance to do a dance
        if (LevelDesign.selected.number % 5 == 0 &&
            LevelDesign.selected.number >= 10)
        {
            bettyAnim.Play("Dance" + Random.Range(1, 4).ToString());
        }
        else
        {
            // The clapping branch plays a second cheer clip on top of the one above.
            bettyAnim.Play("Clapping");

            if (AudioAssistant.Instance)
            {
                AudioAssistant.Instance.PlayCheerClip();
            }
        }

        // Starts the text at "0" because the count-up below parses it as its start value.
        levelCompleteCoinText.text = 0.ToString();

        yield return new WaitForSeconds(1f);

        // The title uses SessionInfo.current.level while the checks above use
        // LevelDesign.selected.number.
        levelCompleteText.text = "Level " + SessionInfo.current.level.ToString();
        levelCompleteStrip.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        // For example a moveBonus of 30 and winningCoinAmount of 100 give 130 coins to count up
        // and later credit.
        totalReward = moveBonus + winningCoinAmount;

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayCoinCountingShot();
        }

        yield return StartCoroutine(LerpCoinAmount(levelCompleteCoinText, int.Parse(levelCompleteCoinText.text), totalReward, 1f));

        levelCompleteCoinTextAnim.Play("Wobble", 0, 0f);

        levelCompleteCoinText.text = totalReward.ToString();

        if (needDoPainting)
        {
            yield return new WaitForSeconds(0.5f);

            // Recorded before DoPaintingStep calls IncreaseProgress, so IsGettingReward later sees
            // the change from this win.
            oldProgress = CatPainting.Instance.currentProgress;

            // Set directly, without animation, to the current progress; every tick is switched on
            // or off to match GetTickIndex().
            painting.fillAmount = CatPainting.Instance.currentProgress * 0.08333f;

            for (int a = 0; a < questCompleteTickObj.Length; a++)
            {
                if (a < CatPainting.Instance.GetTickIndex())
                {
                    questCompleteTickObj[a].SetActive(true);
                }
                else
                {
                    questCompleteTickObj[a].SetActive(false);
                }
            }

            paintingEaselImage.sprite = CatPainting.Instance.GetCurrentPotrait();

            paintingEaselObj.SetActive(true);
            paintingEaselAnim.Play("Appear", 0, 0f);
        }

        yield return new WaitForSeconds(0.5f);

        continueText.text = "Tap to continue";

        continueTextObj.SetActive(true);
        continueButton.gameObject.SetActive(true);

        // The first tap always goes to the coin step, whatever the flags.
        continueButton.onClick.AddListener(DoGetCoinStep);
    }

    /// <summary>
    /// Fired when all flying coins arrive; plays the coin bar burst and wobble.
    /// </summary>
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

    /// <summary>
    /// Flies 20 coin icons, counts the strip text down from totalReward to 0 over 1 s without
    /// waiting for it, and credits the coins once that second has passed.
    /// </summary>
    IEnumerator DoGetCoinStepCorou()
    {
        FieldFlyingObjectPool.Instance.OnAllReach += OnCoinAllReach;

        FieldFlyingObjectPool.Instance.Fly(levelCompleteCoinText.GetComponent<RectTransform>().position,
                                   FieldCoinBar.Instance.GetCoinBarRectTransform().position,
                                   20,
                                    new Vector2(130, 130),
                                    coinSprite,
                                    false);

        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayCoinCountingShot();
        }

        StartCoroutine(LerpCoinAmount(levelCompleteCoinText, totalReward, 0, 1f));

        yield return new WaitForSeconds(1f);

        CurrentUser.main[ItemID.coin] += totalReward;
        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();

        yield return new WaitForSeconds(1f);

        FieldFlyingObjectPool.Instance.OnAllReach -= OnCoinAllReach;

        continueText.text = "Tap to continue";

        continueTextObj.SetActive(true);
        continueButton.gameObject.SetActive(true);

        // Starts the optional chain at the first step whose flag is set, ending in congratulations
        // if none are.
        if (needDoPainting)
        {
            continueButton.onClick.AddListener(DoPaintingStep);
        }
        else if (needDoBankVault)
        {
            continueButton.onClick.AddListener(DoBankVaultStep);
        }
        else if (needDoLevelBonus)
        {
            continueButton.onClick.AddListener(DoLevelBonusStep);
        }
        else
        {
            continueButton.onClick.AddListener(DoCongratStep);
        }
    }

    /// <summary>
    /// Plays or stops the coinBurst particle system depending on _active.
    /// </summary>
    public void SetCoinBurst(bool _active)
    {
        if (_active)
        {
            coinBurst.Play();
        }
        else
        {
            coinBurst.Stop();
        }
    }

    /// <summary>
    /// Waits _delay seconds, then, when both a state name and an animator are given, rewinds that
    /// animator to the state at time 0 on layer 0 before deactivating the object, so it starts from
    /// that state when next activated.
    /// </summary>
    IEnumerator DelayDeactive(GameObject _gameObject, float _delay, string _stateToPlay = null, Animator _objectAnim = null)
    {
        yield return new WaitForSeconds(_delay);

        if (!string.IsNullOrEmpty(_stateToPlay) && _objectAnim != null)
        {
            _objectAnim.Play(_stateToPlay, 0 , 0f);
        }

        _gameObject.SetActive(false);
    }

    // Use in Victory Painting
    IEnumerator LerpFillAmount(Image _image,float _ori, float _final, float _lerpDuration)
    {
        float i = 0.0f;
        float rate = 1.0f / _lerpDuration;

        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            _image.fillAmount = Mathf.Lerp(_ori, _final, Mathf.SmoothStep(0.0f, 1.0f, i));
            yield return null;
        }
    }

    /// <summary>
    /// Same easing as LerpFillAmount but writes a rounded integer each frame: counting 0 to 130,
    /// the halfway frame with i = 0.5 shows "65". Callers write the exact final text afterwards.
    /// </summary>
    IEnumerator LerpCoinAmount(Text _text, int _ori, int _final, float _lerpDuration)
    {
        float i = 0.0f;
        float rate = 1.0f / _lerpDuration;
        float value = 0f;

        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            value = Mathf.Lerp(_ori, _final, Mathf.SmoothStep(0.0f, 1.0f, i));
            _text.text = value.ToString("0");
            yield return null;
        }
    }
}
