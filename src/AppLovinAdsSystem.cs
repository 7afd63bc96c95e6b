/*
 * Adapts the AppLovin plugin to AdSystemBase, using interstitials for the banner slot and rewarded
 * interstitials for the reward slot. Awake initializes the SDK and registers this GameObject by
 * name as the listener, so the plugin's string events arrive at onAppLovinEventReceived. Show and
 * ShowRewarded call OnBeginShow first, and the matching OnEndShow comes from a hidden event.
 */
using UnityEngine;

public class AppLovinAdsSystem : AdSystemBase
{
    public override string GetName () {
        return "AppLovin";
    }

    private void Awake () {
        AppLovin.InitializeSdk();
        AppLovin.SetUnityAdListener(gameObject.name);
    }

    public override void CacheBanner () {
        AppLovin.PreloadInterstitial();
    }

    public override void CacheReward () {
        AppLovin.LoadRewardedInterstitial();
    }
            
    public override bool IsReadyBanner () {
        return AppLovin.HasPreloadedInterstitial();
    }

    public override bool IsReadyRewarded () {
        return AppLovin.IsIncentInterstitialReady();
    }

    public override void Show () {
        OnBeginShow();
        AppLovin.ShowInterstitial();
    }

    public override void ShowRewarded (System.Action<bool> onShowed) {
        OnBeginShow();
        // The callback is kept in savedOnShowed; the reward itself is reported through OnRewardOk
        // when the approval event arrives.
        savedOnShowed = onShowed;
        AppLovin.ShowRewardedInterstitial();
    }

    void onAppLovinEventReceived (string ev) {
        Debug.Log("AD: AppLovin event: " + ev);
        if (ev.Contains("REWARDAPPROVEDINFO")) {
            // onReward should be invoked by REWARDAPPROVEDINFO event
            char[] splitter = {'|'};     
            // Example: an event text "REWARDAPPROVEDINFO|10|coins" splits into amount 10, parsed
            // culture-invariantly, and currency "coins".
            string[] args = ev.Split(splitter);
            double amount = double.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture);
            string currency = args[2];
            Debug.Log("AD: AppLovin reward amount: " + amount + " currency: " + currency);
            OnRewardOk();
        } else if (ev.Contains("LOADEDREWARDED")) {
        } else if (ev.Contains("LOADREWARDEDFAILED")) {
        } else if (ev.Contains("HIDDENINTER")) {
            OnEndShow();
        } else if (ev.Contains("HIDDENREWARDED")) {
            OnEndShow();
        }
    }
}
