using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Per-level battle results. Awake publishes this instance as S, replacing any earlier one, and
/// resets the counters.
/// </summary>
class GlobalCtx : MonoBehaviour {
	// static singleton property
	public static GlobalCtx S = null;

	public int		nextLevel = -1;										// current level (in SingleMode)

	public bool		backFromGame = false;								// if - return to map else return to menu

	public List<string>	g_missionAchievments = new List<string>();		// mission achivements (map)

	public	bool	g_playerWin = false;

	public int		g_enemyCount = 0;
	public int 		g_enemyMaxCount = 0;
	public int		g_killCount = 0;
	public	bool	g_isBaseReward = true;	// Is give base reward
	public int		g_silverBonus = 0;			// send money bonus from bufs
	public int		g_goldBonus = 0;		// send gold bonus from bufs
	
	public int		g_baseHPBonus = 0;
	public int		g_silverBonusAdd = 0;			// send money bonus from bufs
	public int		g_goldBonusAdd = 0;		// send gold bonus from bufs
	
	public int		g_baseMaxDamage = 0;
	public int		g_baseTotalDamage = 0;

	public	Action			onMoneyChanged;
	public	Action<string>	onUpgrade;

	/// <summary>
	/// Events fire only when a listener is attached.
	/// </summary>
	public void doOnMoneyChanged() { if(onMoneyChanged != null) onMoneyChanged(); }
	public void doOnUpgrade(string itemName) { if(onUpgrade != null) onUpgrade(itemName); }

	void Awake() {
		if(!Application.isPlaying) return;
		
		Debug.Log("GlobalCtx: initialize instance");
		
		S = this;
		
		startNewLevel();
	}

	public void OnDestroy() {
	}
	
	/// <summary>
	/// Resets every per-level counter and bonus. nextLevel and backFromGame survive the reset.
	/// </summary>
	public void startNewLevel() {
		g_playerWin		= false;
		g_isBaseReward	= true;

		g_enemyCount	= 0;
		g_enemyMaxCount	= 0;
		g_killCount		= 0;
		g_silverBonus		= 0;
		g_goldBonus		= 0;
		g_silverBonusAdd	= 0;
		g_goldBonusAdd	= 0;

		g_baseHPBonus	= 0;
		g_baseMaxDamage	= 0;
		g_baseTotalDamage = 0;

		// The list is replaced, not cleared, so references held elsewhere keep the old entries.
		g_missionAchievments = new List<string>();
	}
}
