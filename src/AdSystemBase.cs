using UnityEngine;
using System;


// интерфейс любой рекламной системы для использования в ротации
public abstract class AdSystemBase : MonoBehaviour
{

	public abstract string GetName();

	public bool		showingAds;
	protected bool	isInited;
	protected Action<bool> savedOnShowed;

	public virtual void Init()
	{
		Debug.Log("AD: Init AdSystem: " + GetName());
	}

	// кешируем рекламу для показа 
	public virtual void CacheBanner(){}
	public virtual void CacheReward(){}

	// готова ли к показу
	public virtual bool IsReadyBanner()		{ return false;}
	/// <summary>
	/// Defaults report not ready, so a system that overrides nothing is always skipped by the
	/// rotators.
	/// </summary>
	public virtual bool IsReadyRewarded()	{ return false;}

	// если была кэширована
	public virtual void Show(){}
	public virtual void ShowRewarded(Action<bool> onShowed){}

	
	//- настоящие события без былой деревянности !
	protected void OnBeginShow()
	{
		Debug.Log("AD: Begin show from: " + GetName());
		showingAds = true;
		// AdManager.S must exist while ads are shown.
		AdManager.S.OnAdsShowCallback(true);
	}

	protected void OnEndShow()
	{
		Debug.Log("AD: end show from: " + GetName());
		showingAds = false;
		AdManager.S.OnAdsShowCallback(false);
	}

	protected void OnRewardOk()
	{
		if(savedOnShowed != null)
		{
			Debug.Log("AD: REWARD from: " + GetName());
			savedOnShowed(true);
			// Cleared so the reward callback fires at most once.
			savedOnShowed = null;
		}
	}

}
