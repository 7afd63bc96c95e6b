/*
 * Singleton component that runs the game's ads: it gathers every AdSystemBase among its children,
 * initializes them, and hands them to two AdRotator instances, one for banners and one for
 * rewarded video, while a separate AdMob system serves its own banner. TryAutoShow and
 * TryRewardReady count calls against configurable periods and keep those counters in PlayerPrefs.
 * Ad systems report the start and end of a show through OnAdsShowCallback, which sets isAdsShowed
 * and raises OnShowAds. ApplyReward credits the computed silver reward to the menu profile, and
 * OnGUI draws a debug status line with test buttons.
 */
using UnityEngine;
using System;

public class AdManager : MonoBehaviour
{
	[Tooltip("Период, с которым показываем авторекалму")]
	public int autoShowPeriod = 5;
	[Tooltip("Период, с которым показываем ревард рекламу")]
	public int rewardPeriod = 1;

	public static AdManager S;
	public bool	isAdsShowed;
	public System.Action<bool> OnShowAds;

	public AdSystemBase prioritySystem;
	public int rewardAmmount;

	public AdMobSystem adMobSystem;

	AdSystemBase[]	adSystems;
	AdRotator	bannerRotator = new AdRotator();
	AdRotator	rewardRotator = new AdRotator();

	bool	isInited;
	bool	enabledAutoShow;
	int 	autoShowCounter;
	int		rewardShowCounter;
	const string AUTOSHOWCOUNTER_ID = "AutoShowCounter";
	const string REWARDSHOWCOUNTER_ID = "RewardShowCounter";

	public bool showDebug = true;
	public Vector2 debugSize = new Vector2(800, 400);

	void Awake() 
	{
		// A second instance logs an error and stops here, leaving S, the counters and
		// initialization to the first one.
		if(S != null)
		{
			Debug.LogError("AdManager already exist!");
			return;
		}
		S = this;
		adSystems = GetComponentsInChildren<AdSystemBase>();
		// Restored so the auto-show and reward periods carry across sessions; OnDestroy flushes them
		// with PlayerPrefs.Save.
		autoShowCounter = PlayerPrefs.GetInt(AUTOSHOWCOUNTER_ID, 0);
		rewardShowCounter = PlayerPrefs.GetInt(REWARDSHOWCOUNTER_ID, 0);
		Init();
	}

	public void	Init()
	{
		if(isInited)
			return;
		isInited = true;
		// Init relies on adSystems, which Awake fills just before calling it; the isInited guard
		// makes later calls do nothing.
		for(int i = 0; i < adSystems.Length; ++i)
		{
			adSystems[i].Init();
		}
		// Both rotators share the same priority system and array and differ only in the reward
		// flag; each caches its first ads during Init.
		bannerRotator.Init(false, prioritySystem, adSystems);
		rewardRotator.Init(true, prioritySystem, adSystems);

		adMobSystem.Init();
	}

	void OnDestroy() 
	{
		// A duplicate that Awake refused leaves the live manager and its banner alone.
		if(S != this)
			return;
		adMobSystem.Stop();
		S = null;
		PlayerPrefs.Save();
	}

	// включение/выключение авторекалмы
	public void EnableAutoShow(bool enable)
	{
		enabledAutoShow = enable;
		Debug.Log("AD: Setting autoshow banner to: " + enable);
	}

	bool ShowBanner()
	{
		bool shown = false;
		// IsReady picks the system that Show then uses, so the two calls must stay in this order.
		if(bannerRotator.IsReady())
		{
			shown = bannerRotator.Show();
		}
		return shown;
	}

	public void ShowAdMobBanner()
	{
		if(adMobSystem.IsReadyBanner())
		{
			adMobSystem.Show();
		}
	}

	public void StopAdMobBanner()
	{
		if(adMobSystem != null)
		{
			adMobSystem.Stop();
		}
	}

	/// <summary>
	/// The rotator shows from the system its last IsReady call picked; without a successful IsReady
	/// first, it only re-caches and returns false.
	/// </summary>
	public bool ShowRewarded(Action<bool> onShowed)
	{
		return rewardRotator.Show(onShowed);
	}

	public void	TryAutoShow()
	{
		if(!enabledAutoShow)
			return;
		
		++autoShowCounter;
		// With period 5, calls bring the counter to 1 through 5; the fifth resets it and shows a
		// banner.
		if(autoShowCounter >= autoShowPeriod)
		{
			autoShowCounter = 0;
			var showed = ShowBanner();
			if(!showed) // в случае неудачи попробуем показать как можно быстрее
			{
				// Setting the counter to the period means the next call reaches 6, which is at
				// least 5, so a failed show is retried on the very next call.
				autoShowCounter = autoShowPeriod;
			}
		}
		PlayerPrefs.SetInt(AUTOSHOWCOUNTER_ID, autoShowCounter);
	}

	public bool TryRewardReady()
	{
		// With period 3 calls give 1, 2, 0; if nothing is ready at 0 the counter becomes 2, so the
		// next call tries again; a call that finds nothing ready reports false.
		++rewardShowCounter;
		bool ready = true;

		// With rewardPeriod 1 every call lands on 0, so readiness is checked each time.
		if(rewardShowCounter >= rewardPeriod)
		{
			rewardShowCounter = 0;
		}

		// если предыдущий показа не было и текущий не готов, следующий покажем быстрее
		if(rewardShowCounter == 0 && !rewardRotator.IsReady())
		{
			rewardShowCounter = rewardPeriod - 1;
			ready = false;
		}

		Debug.Log("AD: try reward counter: " + rewardShowCounter + " / " + rewardPeriod);
		PlayerPrefs.SetInt(REWARDSHOWCOUNTER_ID, rewardShowCounter);

		return ready && rewardShowCounter == 0;
	}

	public string GetStatusString()
	{
		return string.Format(
			"Next banner sys:[{0}], reward sys:[{1}] auto:{2} bannerCntr:{3}/{4} rewardCntr:{5}/{6}",
			bannerRotator.GetNextCachedSystemName(),
			rewardRotator.GetNextCachedSystemName(),
			enabledAutoShow,
			autoShowCounter, autoShowPeriod,
			rewardShowCounter, rewardPeriod);
	}

	public void OnAdsShowCallback(bool isShowed)
	{
		isAdsShowed = isShowed;
		if(OnShowAds != null)
			OnShowAds(isShowed);
	}

	void OnGUI()
	{
		if(!showDebug)
		{
			return;
		}
		
		float scl = GameManager.SetGUIScale((int)debugSize.x, (int)debugSize.y);

		float width = Screen.width/scl;

		GUI.color = Color.yellow;
		GUI.Label(new Rect(10, 0, 800, 20), GetStatusString());
		GUI.color = Color.white;

		// The button column is anchored 10 units from the right edge, using the width worked out
		// from the GUI scale.
		Rect r = new Rect(width - 10 - 150, 20, 150, 50);
		if(GUI.Button(r, "Show Banner"))
		{
			ShowBanner();
		}

		r.y += 50;
		if(GUI.Button(r, "Show Video"))
		{
			// A video is started only when the rotator has picked a ready system.
			if(rewardRotator.IsReady())
			{ 
				ShowRewarded((res) => 
				{
					lastReward = res ? "REWARD OK" : "NO REWARD"; 
				});
			}
		}

		r.y += 50;
		GUI.Label(r, lastReward);

		r.y += 50;
		GUI.color = Color.yellow;
		if(GUI.Button(r, "Hide Ads Debug"))
		{
			showDebug = false;
		}
	}
	/// <summary>
	/// Holds the last debug video result; the callback sets it once the rewarded ad reports its
	/// outcome.
	/// </summary>
	string	lastReward = string.Empty;

	public int ApplyReward()
	{
		int rew = GetCurrentReward();

		// With no menu profile, the reward is still computed and returned but not credited or
		// saved.
		var prof = GameManager.menuProfile;
		if(prof != null)
		{
			prof.changeSilver(rew);
			GameManager.S.profiles.saveCurrent();
	    }

		return rew;
	}

	public int GetCurrentReward()
	{
		// The reward is the larger of the global bonus and rewardAmmount: a bonus of 3 with an
		// amount of 10 gives 10, and with no GlobalCtx the bonus counts as 0.
		int reward = (GlobalCtx.S ? GlobalCtx.S.g_silverBonusAdd : 0);

		if(reward < rewardAmmount)
		{
			reward = rewardAmmount;
		}

		return reward;
	}

	public static bool IsAdsShowing()
	{
		// Returns false when no manager exists.
		return S != null && S.isAdsShowed;
	}
	
	
}
