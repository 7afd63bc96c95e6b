/*
 * Adapts the Chartboost SDK to the AdSystemBase contract, using the default location for every
 * request. The "banner" members use Chartboost interstitials, and the rewarded members use
 * rewarded videos. Cache requests made before the SDK has initialized are remembered in two flags
 * and replayed from the initialization callback. Close and completion events go to the inherited
 * OnEndShow and OnRewardOk hooks, and the other events are only logged.
 */
using ChartboostSDK;
using UnityEngine;

public class ChartboostAdsSystem : AdSystemBase
{
    /// <summary>
    /// Set when CacheBanner or CacheReward is called before the SDK is initialized, and read by
    /// didInitialize.
    /// </summary>
    private bool pendingCacheBanner;
    private bool pendingCacheReward;

    public override string GetName() { return "Chartboost"; }

    /// <summary>
    /// Subscribes to the static SDK events; OnDestroy removes the same nine handlers so the static
    /// events stop calling into a destroyed component.
    /// </summary>
    private void Awake()
    {
        Chartboost.didInitialize += didInitialize;
        Chartboost.didDisplayInterstitial += didDisplayInterstitial;
        Chartboost.didCloseInterstitial += didCloseInterstitial;
        Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial += didDismissInterstitial;
        Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
    }

    private void OnDestroy()
    {
        Chartboost.didInitialize -= didInitialize;
        Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
        Chartboost.didCloseInterstitial -= didCloseInterstitial;
        Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial -= didDismissInterstitial;
        Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
        Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
    }

    private void didCloseInterstitial(CBLocation obj)
    {
        Debug.Log("AD: Chartboost: didCloseInterstitial");
        OnEndShow();
    }

    /// <summary>
    /// Replays deferred cache requests, then clears both flags whatever status is reported.
    /// </summary>
    private void didInitialize(bool status)
    {
        Debug.Log("AD: Chartboost: didInitialize: " + status);

        if (pendingCacheBanner) CacheBanner();
        if (pendingCacheReward) CacheReward();

        pendingCacheBanner = false;
        pendingCacheReward = false;
    }

    private void didDisplayInterstitial(CBLocation obj)
    {
        Debug.Log("AD: Chartboost: didDisplayInterstitial");
    }

    private void didFailToLoadInterstitial(CBLocation arg1, CBImpressionError arg2)
    {
        Debug.LogWarning("AD: Chartboost: didFailToLoadInterstitial");
    }

    private void didDismissInterstitial(CBLocation obj)
    {
        Debug.LogWarning("AD: Chartboost: didDismissInterstitial");
    }

    private void didDismissRewardedVideo(CBLocation obj)
    {
        Debug.LogWarning("AD: Chartboost: didDismissRewardedVideo");
    }

    /// <summary>
    /// The reward amount from the SDK is only logged; OnRewardOk is called with no arguments.
    /// </summary>
    private void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        Debug.Log("AD: Chartboost: didCompleteRewardedVideo reward: " + reward);
        OnRewardOk();
    }

    private void didFailToLoadRewardedVideo(CBLocation arg1, CBImpressionError arg2)
    {
        Debug.LogWarning("AD: Chartboost: didFailToLoadRewardedVideo");
    }

    private void didCloseRewardedVideo(CBLocation obj)
    {
        Debug.Log("AD: Chartboost: didCloseRewardedVideo");
        OnEndShow();
    }

    /// <summary>
    /// Returns false until the SDK is initialized, otherwise whether an interstitial is cached for
    /// the default location.
    /// </summary>
    public override bool IsReadyBanner()
    {
        if (!Chartboost.isInitialized()) return false;
        return Chartboost.hasInterstitial(CBLocation.Default);
    }

    public override bool IsReadyRewarded()
    {
        if (!Chartboost.isInitialized()) return false;
        return Chartboost.hasRewardedVideo(CBLocation.Default);
    }

    public override void Show()
    {
        OnBeginShow();
        Chartboost.showInterstitial(CBLocation.Default);
    }

    /// <summary>
    /// The callback is stored in the inherited field before the video is shown, so it is already
    /// set when the SDK's completion or close events fire.
    /// </summary>
    public override void ShowRewarded(System.Action<bool> onShowed)
    {
        OnBeginShow();
        savedOnShowed = onShowed;
        Chartboost.showRewardedVideo(CBLocation.Default);
    }

    /// <summary>
    /// Defers the request while the SDK is not initialized; otherwise caches an interstitial only
    /// when none is already cached.
    /// </summary>
    public override void CacheBanner()
    {
        if (!Chartboost.isInitialized())
        {
            pendingCacheBanner = true;
            return;
        }

        if (!Chartboost.hasInterstitial(CBLocation.Default))
        {
            Chartboost.cacheInterstitial(CBLocation.Default);
        }
    }

    /// <summary>
    /// Same deferral and cache check as CacheBanner, applied to rewarded video.
    /// </summary>
    public override void CacheReward()
    {
        if (!Chartboost.isInitialized())
        {
            pendingCacheReward = true;
            return;
        }

        if (!Chartboost.hasRewardedVideo(CBLocation.Default))
        {
            Chartboost.cacheRewardedVideo(CBLocation.Default);
        }
    }
}
