/*
 * Grants a fixed coin reward for watching a rewarded video and animates the coins to the coin bar.
 * ShowRewardedAds mutes audio and subscribes to the ad's rewarded and closed events. The rewarded
 * event only sets a flag, and the closed event pays out only when that flag is set. Payout adds
 * rewardAmount coins to the saved profile, then flies 20 coin icons; the bar effects play once the
 * last one lands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoldRewardAds : MonoBehaviour
{
    public RectTransform buttonRect = default;
    public Sprite coinSprite = default;
    bool rewardedAdCompleted = false; 
    public int rewardAmount = 400;
    
    public void ShowRewardedAds()
    {
        AudioAssistant.Instance.ToggleAudio(false);
        // Cleared before each showing, so the closed handler pays only if this showing raises the
        // rewarded event.
        rewardedAdCompleted = false;
        AdMobService.Instance.RewardBasedVideoAd.OnAdRewarded += RewardAdCompleted;
        AdMobService.Instance.RewardBasedVideoAd.OnAdClosed += RewardAdClosed;
        
        AdMobService.Instance.ShowRewardedAd(() =>
        {
            AdMobService.Instance.RewardBasedVideoAd.OnAdRewarded -= RewardAdCompleted;
            AdMobService.Instance.RewardBasedVideoAd.OnAdClosed -= RewardAdClosed;
            AudioAssistant.Instance.ToggleAudio(true);
        });
    } 
    private void RewardAdCompleted(object _sender, EventArgs _args)
    {
        rewardedAdCompleted = true;
    }
    private void RewardAdClosed(object _sender, EventArgs _args)
    { 
        if (rewardedAdCompleted)
        {
            StartCoroutine(RewardAdClosedCorou(_sender, _args));
        }
    }
    IEnumerator RewardAdClosedCorou(object _sender, EventArgs _args)
    {   
        // The handlers are removed here as well, so later closed events do not reach
        // RewardAdClosed again.
        AdMobService.Instance.RewardBasedVideoAd.OnAdRewarded -= RewardAdCompleted;
        AdMobService.Instance.RewardBasedVideoAd.OnAdClosed -= RewardAdClosed;

        // Two quarter-second waits space out the audio restore and the payout after the ad closes.
        yield return new WaitForSeconds(0.25f);
        AudioAssistant.Instance.ToggleAudio(true);
        yield return new WaitForSeconds(0.25f);
        RewardClaimed();
    }

    void OnCoinAllReach() { 
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayStarBarBust();
        }
        CoinBar.Instance.PlayStarbust(); 
        CoinBar.Instance.Wobble();
        ItemCounter.RefreshAll();
        // Unsubscribes itself, so the effects play once per claim and not on later pool batches.
        FlyingObjectPool.Instance.OnAllReach -= OnCoinAllReach;
    }

    void RewardClaimed()
    {
        // Coins are added and saved before the animation starts. The counters are refreshed only
        // when the last coin lands.
        CurrentUser.main[ItemID.coin] += rewardAmount;
        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayCoinCountingShot(1, 0.1f);
            AudioAssistant.Instance.PlayStarInClip();
        } 
        FlyingObjectPool.Instance.OnAllReach += OnCoinAllReach;
        FlyingObjectPool.Instance.Fly(buttonRect.position, CoinBar.Instance.GetCoinBarRectTransform().position, 20, new Vector2(130, 130), coinSprite);
    }
}
