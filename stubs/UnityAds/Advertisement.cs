// Stand-in for Unity Ads (legacy Advertisement API): supported, initialized and ready; a shown ad finishes, watched, on the next frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Finished = 2 }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get { return true; } }
		public static bool IsReady() { return true; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			EngineHost.NextFrame(() =>
			{
				if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Finished);
			});
		}
	}
}
