/*
 * Wraps Unity Ads for AdSystemBase, using one readiness check for both the banner and rewarded
 * slots and the default placement (null) for every show. Each show calls OnBeginShow and pairs it
 * with OnEndShow inside the result callback; the rewarded callback receives true only for a
 * Finished result.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;


public class UnityAdsSystem : AdSystemBase
{
    public override string GetName() { return "UnityAds"; }

    public override void Init() {
        base.Init();
        if (!Advertisement.isSupported) {
            Debug.LogWarning("AD: Unable to initialize Unity Ads. Platform not supported.");
        }
        // isInited takes the SDK's flag as it stands at this moment; it is not refreshed here if
        // initialization completes later.
        isInited = Advertisement.isInitialized;
    }
    
    public override bool IsReadyRewarded() {
        return Advertisement.IsReady();
    }
    
    public override bool IsReadyBanner() {
        return IsReadyRewarded();
    }
    
    public override void Show() {
        OnBeginShow();
        var options = new ShowOptions {
            resultCallback = res => {
                OnEndShow();
            }
        };
        Advertisement.Show(null, options);
    }

    public override void ShowRewarded(Action<bool> onShowed) {
        OnBeginShow();
        // When no video is ready the caller is told false at once and nothing is shown.
        if (!Advertisement.IsReady()) {
            Debug.LogWarning("AD: UnityAds reward video not ready!");
            if (onShowed != null) onShowed(false);
            return;
        }

        var options = new ShowOptions {
            resultCallback = res => {
                OnEndShow();
                if (onShowed != null) onShowed( res == UnityEngine.Advertisements.ShowResult.Finished );
            }
        };
        Debug.Log("AD: UnityAds start show reward video");
        Advertisement.Show(null, options);
    }
}
