/*
 * Decides which ad system serves the next banner or rewarded ad. The priority system is checked
 * first, and the others are checked round-robin from nextIndex, skipping the priority one. IsReady
 * stores the chosen system in readySystem, and Show displays from it. After a show, or after a
 * failed search, PrepareNextSystem clears the choice, caches ads on the priority and the next
 * system, and builds the status name, for example "A+B".
 */
using UnityEngine;
using System;


// ротация реклам разных систем
[Serializable]
public class AdRotator
{

	AdSystemBase	prioritySystem;
	bool			isReward;

	AdSystemBase[]	adSystems;
	int				nextIndex;

	AdSystemBase	readySystem;
	string			nextCachedSystemName;

	public void Init(bool isReward, AdSystemBase prioritySystem, AdSystemBase[]	adSystems)
	{
		this.isReward = isReward;
		this.adSystems = adSystems;
		this.prioritySystem = prioritySystem;
		PrepareNextSystem();
	}

	public string GetNextCachedSystemName()
	{
		return nextCachedSystemName;
	}

	public bool	IsReady()
	{
		readySystem = null;

		// в первую очередь проверяем приоритетную
		if(prioritySystem)
		{
			if(IsReady(prioritySystem))
			{
				readySystem = prioritySystem;
				return true;
			}
			Debug.Log("AD: priority " + prioritySystem.GetName() + " not ready, skipped");
		}

		// проверяем остальные
		for(int i = 0; i < adSystems.Length; ++i)
		{
			// With three systems and nextIndex 2, i = 0, 1, 2 visits indices 2, 0, 1.
			int index = GetIndex(i);
			var sys = adSystems[index];

			if(sys == prioritySystem)
				continue;
			
			if(IsReady(sys))
			{
				readySystem = sys;
				// The search moves to one past the system that served, so a find at index 0 makes
				// the next search start at 1.
				nextIndex = index;
				SetNextIndex();
				return true;
			}
			Debug.LogWarning("AD: " + sys.GetName() + " not ready, skipped");
		}
		// так мы закешируем следующую 
		PrepareNextSystem();
		return false;
	}	

	int GetIndex(int i)
	{
		return (i + nextIndex) % adSystems.Length;
	}

	void	SetNextIndex()
	{
		nextIndex = (nextIndex + 1) % adSystems.Length;
	}

	void	PrepareNextSystem()
	{
		readySystem = null;
		nextCachedSystemName = string.Empty;

		// кэшируем приоритетную
		if(prioritySystem != null)
		{
			Cache(prioritySystem);
			nextCachedSystemName = prioritySystem.GetName() + "+";
		}

		// берем следующую, если она не приоритетная. Если приоритетная, сразу берем следующую
		if(GetNextSystem() == prioritySystem)
		{
			SetNextIndex();
		}

		Cache(GetNextSystem());
		nextCachedSystemName += GetNextSystem().GetName();
	}

	AdSystemBase	GetNextSystem()
	{
		return adSystems[nextIndex];
	}

	bool IsReady(AdSystemBase sys)
	{
		// A missing system counts as not ready.
		return sys ? (isReward ? sys.IsReadyRewarded() : sys.IsReadyBanner()) : false;
	}
	void	Cache(AdSystemBase sys)
	{
		if(sys)
		{
			if(isReward)
				sys.CacheReward();
			else
				sys.CacheBanner();
			Debug.Log("AD: cached " + (isReward ? "reward " : "banner ") + sys.GetName());
		}
	}

	public bool	Show(Action<bool> rewardResult = null)
	{
		// Show without a successful IsReady call only re-caches and reports false.
		if(readySystem == null)
		{
			PrepareNextSystem();
			return false;
		}

		if(isReward)
		{
			readySystem.ShowRewarded(rewardResult);
		}
		else
		{
			readySystem.Show();
		}
		Debug.Log("AD: Show ads from: " + readySystem.GetName() + (isReward ? " reward" : " banner"));
		GameManager.AnalitycsEvent("ShowAds", "adsSource", readySystem.GetName(), "rewardAds", isReward);
		
		// This clears readySystem, so each later Show needs a fresh IsReady call.
		PrepareNextSystem();
		return true;
	}
}
