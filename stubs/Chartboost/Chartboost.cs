// Stand-in for the Chartboost SDK: initialized from the start, ads always cached; a shown ad closes, watched, on the next frame.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBImpressionError { }

	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation();
		public override string ToString() { return "Default"; }
	}

	public static class Chartboost
	{
		public static event Action<bool> didInitialize;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

		public static bool isInitialized() { return true; }
		public static bool hasInterstitial(CBLocation location) { return true; }
		public static bool hasRewardedVideo(CBLocation location) { return true; }
		public static void cacheInterstitial(CBLocation location) { }
		public static void cacheRewardedVideo(CBLocation location) { }

		public static void showInterstitial(CBLocation location)
		{
			// After a shown interstitial, only the close event follows. This stub never raises
			// didDismissInterstitial, which the Chartboost SDK also raises when an interstitial
			// closes.
			didDisplayInterstitial?.Invoke(location);
			EngineHost.NextFrame(() => didCloseInterstitial?.Invoke(location));
		}

		// The reward amount is set on Chartboost's dashboard, which has none here: 0.
		public static void showRewardedVideo(CBLocation location)
		{
			EngineHost.NextFrame(() =>
			{
				didCompleteRewardedVideo?.Invoke(location, 0);
				didCloseRewardedVideo?.Invoke(location);
			});
		}
	}
}
