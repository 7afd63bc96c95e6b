/*
 * Runs the intermission screen between battles, with three tabs (actions, guns and buildings),
 * each made of a pair of buttons plus a content object. The guns and buildings tabs are blocked
 * until the current level reaches the globals' unlock levels, and opening a blocked tab shows a
 * not-available dialog instead. onStart moves forward: from the last unlocked tab it closes the
 * window and goes to equipment or straight into battle, otherwise it opens the next unlocked tab.
 * onBack moves through the tabs in reverse and leaves for the main menu from actions. Showing the
 * window plays the menu music, opens actions (or buildings when asked), and may push the rate
 * prompt.
 */
using System;
using UnityEngine;
using UI;
using GameData;



internal class IntermissionWindow : BaseWindow
{
    
    /// <summary>
    /// One tab: its inactive button, its highlighted active button and its content object.
    /// </summary>
    [Serializable]
    public class TabData
    {
        public UIWidget btInactive;
		public UIWidget btActive;
		public GameObject content;

        public bool active
		{
		    // Activity is stored in the inactive button's collider, so an active tab's inactive
		    // button cannot be clicked.
		    get { return !btInactive.GetComponent<Collider>().enabled; }
		    set
		    {
		        // Setting active disables the inactive button's collider and shows the active
		        // button and content; clearing it reverses all three.
		        if (value)
		        {
		            btInactive.GetComponent<Collider>().enabled = false;
		            btActive.gameObject.SetActive(true);
		            content.gameObject.SetActive(true);
		        }
		        else
		        {
		            btInactive.GetComponent<Collider>().enabled = true;
		            btActive.gameObject.SetActive(false);
		            content.gameObject.SetActive(false);
		        }
		    }
		}

        public bool _blocked = false;
        public bool blocked {
            get { return _blocked; }
            set {
                // Blocked only tints the inactive button grey; the tab handlers check the unlock
                // level themselves.
                if (value)
                    btInactive.color = Color.gray;
                else
                    btInactive.color = Color.white;
                _blocked = value;
            }
        }
    }

    public TabData[] tabs;
    public MusicTheme menuTheme;
    
    public UILabel txtNextLevel;

    /// <summary>
    /// The values index into tabs, so the inspector array must follow this order.
    /// </summary>
    public enum TabIndex
    {
        actions = 0,
        guns = 1,
        buildings = 2
    }

    private UiSfxManager _uiSfxManager;

    protected override void _onAwake()
    {
		_uiSfxManager = this.GetExistingComponent<UiSfxManager>();

        // The banner starts once at awake, and the start and back paths that leave this screen
        // stop it.
        AdManager.S.ShowAdMobBanner();
    }

    protected override void _onAferShow(params object[] args)
    {
        if (menuTheme)
            menuTheme.Play();

        updateCurrentLevel();
        onTabActions();
        // A true first argument, as EquipmentWindow's back passes, switches to the buildings tab
        // after actions has been set.
        if( args.Length > 0 && args[0] is bool && (bool)args[0] == true )
            _openLastTab();

        // The rate prompt is pushed on top of this window when GameManager reports it is due.
        if (GameManager.IsNeedShowRate())
        {
            windowManager.pushWindow(WindowManager.Window.GameRate);
        }
    }

    public void updateCurrentLevel()
    {
        Core.Profile profile = GameManager.menuProfile;
        // Displays the next level number, so a current level of 4 shows 5.
        this.txtNextLevel.text = (profile.getCurrentLevel() + 1).ToString();
    }

    public void onStart()
    {
        int level = GameManager.menuProfile.getCurrentLevel();
        GameData.GameGlobalsData globals = GameData.Data.globals;
        // For example, at level 3 with turrets unlocked at 2 and buildings at 5: from actions no
        // test holds, so the guns tab opens. From guns the second test holds, so the window closes
        // and the battle starts, since buildings are still locked.
        if( (tabs[(int)TabIndex.buildings].active && !tabs[(int)TabIndex.buildings].blocked)
            || (tabs[(int)TabIndex.guns].active && !tabs[(int)TabIndex.guns].blocked && globals.buildingTreeUnlock > level)
            || (tabs[(int)TabIndex.actions].active && globals.turretTreeUnlock > level) )
        {
            windowManager.popWindow(this, () => {
                if (globals.buildingTreeUnlock <= level)
                {
                    AdManager.S.StopAdMobBanner();
                    windowManager.pushWindow(WindowManager.Window.Equipment);
                }
                else
                {
                    AdManager.S.StopAdMobBanner();
                    GameManager.S.startBattle(false);
                }
            });
        }
        else if( (tabs[(int)TabIndex.guns].active) && globals.buildingTreeUnlock <= level )
        {
            onTabBuildings();
        }
        else if (globals.turretTreeUnlock <= level)
        {
            onTabGuns();
        }
    }

    /// <summary>
    /// The last tab here is always buildings; onTabBuildings still refuses and shows the dialog
    /// while buildings are locked.
    /// </summary>
    private void _openLastTab()
    {
        onTabBuildings();
    }

    /// <summary>
    /// On regaining focus the UI sound resumes, and if the profile reports an achievement, its
    /// dialog is pushed.
    /// </summary>
    protected override void _onActivate()
    {
	    _uiSfxManager.resumePlay();
        if (GameManager.menuProfile.checkAchievments() != null)
            windowManager.pushWindow(WindowManager.Window.AchievementDlg, null);
    }

    protected override void _onDeactivate()
    {
	    _uiSfxManager.pausePlay();
    }

    public void onMedals()
    {
        GameManager.S.windowManager.pushWindow(WindowManager.Window.Achievements);
    }

    protected override bool _onProcessBack()
    {
        onBack();

        return true;
    }

    public void onBack()
    {
        // From actions, back sets backFromGame, closes the screen and loads the main menu; from
        // guns it goes to actions, and from any other tab to guns.
        if (tabs[(int)TabIndex.actions].active)
        {
            GlobalCtx.S.backFromGame = true;

            windowManager.popWindow(this, () => {
                AdManager.S.StopAdMobBanner();
                GameManager.S.switchState(GameManager.State.LoadingGame,
                                          new object[] {GameManager.State.MainMenu});
            });

            return;
        }

        if (tabs[(int)TabIndex.guns].active)
        {
            onTabActions();
            return;
        }

        onTabGuns();
    }

    public void onTabActions()
    {
        tabs[(int)TabIndex.actions].active = true;
        tabs[(int)TabIndex.guns].active = false;
        tabs[(int)TabIndex.buildings].active = false;

        // Locked tabs are marked blocked here, and the blocked mark is cleared only in their own
        // handlers once they are unlocked.
        if (GameData.Data.globals.turretTreeUnlock > GameManager.menuProfile.getCurrentLevel())
            tabs[(int) TabIndex.guns].blocked = true;
        if (GameData.Data.globals.buildingTreeUnlock > GameManager.menuProfile.getCurrentLevel())
            tabs[(int) TabIndex.buildings].blocked = true;

		// Each successful tab switch reports its own key to the tutorial check.
		GameManager.S.checkTutorial("IntermissionWindow.actions");
    }

    public void onTabGuns()
    {
        if (GameData.Data.globals.turretTreeUnlock <= GameManager.menuProfile.getCurrentLevel())
        {
            tabs[(int) TabIndex.actions].active = false;
            tabs[(int) TabIndex.guns].blocked = false;
            tabs[(int) TabIndex.guns].active = true;
            tabs[(int) TabIndex.buildings].active = false;
        }
        else
        {
            // A locked guns tab stays inactive and shows its dialog, the other tabs keep their
            // state, and no tutorial check runs.
            tabs[(int) TabIndex.guns].active = false;
            tabs[(int)TabIndex.guns].blocked = true;
            ShowBlockedInfo(isGunsTab: true);
            return;
        }

        GameManager.S.checkTutorial("IntermissionWindow.guns");
    }

    public void onTabBuildings()
    {
        if (GameData.Data.globals.buildingTreeUnlock <= GameManager.menuProfile.getCurrentLevel())
        {
            tabs[(int) TabIndex.actions].active = false;
            tabs[(int) TabIndex.guns].active = false;
            tabs[(int) TabIndex.buildings].blocked = false;
            tabs[(int) TabIndex.buildings].active = true;
        }
        else
        {
            // Same handling as the locked guns tab: buildings stays inactive, its dialog is shown
            // and no tutorial check runs.
            tabs[(int) TabIndex.buildings].active = false;
            tabs[(int)TabIndex.buildings].blocked = true;
            ShowBlockedInfo(isGunsTab: false);
            return;
        }


        GameManager.S.checkTutorial("IntermissionWindow.buildings");
    }

    private void ShowBlockedInfo(bool isGunsTab)
    {
        // False means the buildings tab.
        if (isGunsTab)
            windowManager.pushWindow(WindowManager.Window.CustomDlg, LocDB.Get("#guns_notavailable_title"), LocDB.Get("#guns_notavailable_text"));
        else
            windowManager.pushWindow(WindowManager.Window.CustomDlg, LocDB.Get("#build_notavailable_title"), LocDB.Get("#build_notavailable_text"));

    }
}
