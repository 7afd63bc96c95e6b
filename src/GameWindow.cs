/*
 * Runs the in-battle HUD: gold and silver, base health, energy and level progress bars, a
 * two-weapon switcher, ability items and timed hint messages. Money labels refresh on the global
 * onMoneyChanged event, which is subscribed in _onAwake and removed in _onBeforeDestroy. Bars and
 * switcher icons are recomputed on every show and every update from PlayerBase, the battle profile
 * and the level player. The update also clears the global base-reward flag once health falls below
 * the reward marker, and GameWinWindow reads that flag later. Back or an app pause opens the pause
 * window, and presses on the HUD are recorded as touches in GameWorld.
 */
using UnityEngine;
using Core;
using UI;
using GameData.Upgrades;

/// <summary>
/// окошко, отображаемое в состоянии GameState. здесь все элементы управления, активных для игрока в игровом процессе
/// </summary>
internal class GameWindow : BaseWindow, UI.IGameHUD
{
    #region Properties

    public UILabel                  txtGold;
	public UILabel 				    txtSilver;
	public UIProgressBar 		    barHealth;
	public UIProgressBar 		    barEnergy;
	public UIProgressBar 		    barProgress;
    public UIProgressBar            baseHealthMarker;
	public UIButton 			    btEnergy;
    public TweenPosition            weaponSwitcherAnimation;
    public WeaponSwitcherIcons      weaponSwitcherIcons;
    public AbilityItem[]            abilities;
    public UILabel                  txtMessage;
    /// <summary>
    /// Seconds left before the hint hides; 0 means no countdown is running.
    /// </summary>
    private float                   _messageTimer;

    private UpgradeData             _item1;
    private UpgradeData             _item2;
    /// <summary>
    /// Tracks which of the two weapons is active; it starts on the first and flips on each switch.
    /// </summary>
    private bool                    _activeWeapon1      = true;

    private bool                    weaponSwitcherInited;
    
    public override UI.WindowStyle windowStyle
    {
        // Adds TransparentInput to whatever style the base window declares.
        get { return base.windowStyle | UI.WindowStyle.TransparentInput; }
    }

    #endregion

    #region Methods

    protected override void _onAwake()
    {
		if (GlobalCtx.S != null)
			GlobalCtx.S.onMoneyChanged += _onMoneyChanged;

        // Switcher icons are loaded from the battle profile's equipped weapons when the HUD
        // awakes.
        if (!weaponSwitcherInited)
        {
            weaponSwitcherInit();
        }
    }

    protected override void _onAferShow(params object[] args)
    {
		_onMoneyChanged ();

        _updateState();
    }

    protected override void _onUpdate(float dt)
    {
        // The message counts down in game time, so pause holds it.
        if (_messageTimer > 0)
        {
            _messageTimer -= ttCore.GameTime.deltaTime;
            // The hint hides on the first update where the countdown reaches zero or below.
            if (_messageTimer <= 0)
                hideMessage();
        }
        _updateState();
    }

    protected override void _onBeforeHide()
    {

    }

    protected override void _onBeforeDestroy()
    {
        if (GlobalCtx.S != null)
        {
            GlobalCtx.S.onMoneyChanged -= _onMoneyChanged;
        }
    }

    /// <summary>
    /// Re-reads money, bars and every ability view, so a child-mode restart refreshes the HUD
    /// without recreating it.
    /// </summary>
    public void initRestartLevelChildMode()
    {
        _onMoneyChanged();
        _updateState();
        foreach (AbilityItem item in abilities)
        {
            item.UpdateView();
        }
    }

    private void _onMoneyChanged()
    {
        var p = GameManager.battleProfile;

        this.txtSilver.text = p.getSilver().ToString();
		this.txtGold.text = p.getGold().ToString();
    }

	private void _updateState()
	{
		PlayerBase playerBase = PlayerBase.S;
        var prof = GameManager.battleProfile;
        // Until both the base and the battle profile exist, nothing is drawn.
        if (playerBase == null || prof == null)
            return;

        Level.LevelPlayer lvl = GameWorld.S.levelPlayer;

        // Bars take fractions from 0 to 1, so 40 of 200 HP gives 0.2.
        barHealth.value = ((float)playerBase.curHP)/((float)playerBase.maxHP);
        // The marker shows the minimum base percent needed for the reward, so 50 becomes 0.5.
        baseHealthMarker.value = lvl.getReward().minBasePercent/100f;
        barEnergy.value = ((float)playerBase.curEnergy)/((float)playerBase.maxEnergy);
        // Progress is the share of enemies already gone: 3 left of 12 gives 1 - 0.25 = 0.75.
        barProgress.value = 1 - ((float)lvl.getEnemiesLeft())/((float)lvl.getEnemiesMax());

        // Once health drops below the marker, the flag is cleared and the marker hidden, and
        // nothing in this class sets them back.
        if (barHealth.value < baseHealthMarker.value)
        {
            baseHealthMarker.gameObject.SetActive(false);
            GlobalCtx.S.g_isBaseReward = false;
        }

        // The energy button is usable only when energy is below maximum and the player has gold
        // for the restore cost.
        btEnergy.isEnabled = playerBase.curEnergy < playerBase.maxEnergy && prof.getGold() >= playerBase.energyRestoreCost;

        // Each weapon has a used icon and a free icon, and exactly one of each pair is shown.
        if (_activeWeapon1)
        {
            weaponSwitcherIcons.pUsed1.SetActive(true);
            weaponSwitcherIcons.pFree1.SetActive(false);
            weaponSwitcherIcons.pUsed2.SetActive(false);
            weaponSwitcherIcons.pFree2.SetActive(true);
        }
        else
        {
            weaponSwitcherIcons.pUsed1.SetActive(false);
            weaponSwitcherIcons.pFree1.SetActive(true);
            weaponSwitcherIcons.pUsed2.SetActive(true);
            weaponSwitcherIcons.pFree2.SetActive(false);
        }
    }

    protected override bool _onProcessBack()
    {
        onPause();

        return true;
    }

    public void onPause()
    {
        windowManager.pushWindow(WindowManager.Window.GamePause);
    }

    void OnApplicationPause(bool paused)
    {
        // Going to the background opens pause only when this HUD is the top window, so a second
        // pause window does not stack on one already open.
        if (paused)
            if (windowManager.topWindowId == WindowManager.Window.Game)
            {
                onPause();
            }
    }

    public void onWeaponSwitch()
    {
        // The switcher animation, the local flag and the world weapon are toggled together and
        // must stay in step.
        weaponSwitcherAnimation.Toggle();
        _activeWeapon1 = !_activeWeapon1;
        GameWorld.S.toggleWeapon();
        // Stop tutorial flashing when player selects another gun
        UITexture texture = weaponSwitcherIcons.pFree2.GetComponent<UITexture>("icon");
        TweenColor tweenAction = weaponSwitcherIcons.pFree2.GetComponent<TweenColor>("icon");
        // If the tutorial flash on the second weapon's icon is running, it is stopped and the icon
        // is set to black.
        if (tweenAction != null && tweenAction.enabled)
        {
            tweenAction.enabled = false;
            texture.color = Color.black;
        }
    }

    public void turnOnTutorialGunFlashing()
    {
        TweenColor tweenAction = weaponSwitcherIcons.pFree2.GetComponent<TweenColor>("icon");
        if (tweenAction != null && !tweenAction.enabled)
        {
            tweenAction.enabled = true;
        }
    }

    private void weaponSwitcherInit()
    {
        var prof = GameManager.battleProfile;

        UpgradeData[] currUpgrades = prof.getCurrentWeapons();
        // Exactly maxWeaponSlots entries are expected and read as slots 0 and 1; otherwise the
        // error is logged and the previous _item fields are kept.
        if (currUpgrades.Length == GameConstants.maxWeaponSlots)
        {
            _item1 = currUpgrades[0];
            _item2 = currUpgrades[1];
        }
        else
        {
            Debug.LogError("Weapon items are wrong on window init!");
        }

        var imgIcon = weaponSwitcherIcons.pUsed1.GetComponent<UITexture>("icon");
        imgIcon.changeTexture(_item1.icon);

        imgIcon = weaponSwitcherIcons.pFree1.GetComponent<UITexture>("icon");
        imgIcon.changeTexture(_item1.icon);

        imgIcon = weaponSwitcherIcons.pUsed2.GetComponent<UITexture>("icon");
        imgIcon.changeTexture(_item2.icon);

        imgIcon = weaponSwitcherIcons.pFree2.GetComponent<UITexture>("icon");
        imgIcon.changeTexture(_item2.icon);
    }

    public void onEnergyAdd()
	{
		PlayerBase playerBase = PlayerBase.S;
	    var prof = GameManager.battleProfile;
		if (playerBase == null || prof == null)
			return;

        // With too little gold nothing happens. Otherwise energy is restored, the cost is deducted
        // and the profile saved, so 120 gold with a cost of 50 leaves 70.
        if (prof.getGold() < playerBase.energyRestoreCost)
			return;

		playerBase.restoreEnergy();
        prof.changeGold(-playerBase.energyRestoreCost);
        prof.save();
    }

	//подсказка
    public void showMessage(string message, float seconds = 3)
    {
        // The level reader has no localizer, so the key comes raw and is looked up here, as in GameTutorialWindow.
        txtMessage.text = LocDB.Get(message);
        txtMessage.gameObject.SetActive(true);
        _messageTimer = seconds;
        // A duration of 0 or less hides the message at once.
        if (seconds <= 0) hideMessage();
    }
    
    public void hideMessage()
    {
        _messageTimer = 0;
        txtMessage.gameObject.SetActive(false);
    }

    public bool isMessageVisible()
    {
        return txtMessage.gameObject.activeSelf;
    }

    public void showTutorial(string message, string image)
    {
        // Child mode skips tutorials entirely.
        if (GameManager.battleProfile.IsChildMode) return;
        
        // This tutorial key also starts the flash on the second weapon icon, which onWeaponSwitch
        // stops.
        if (message.Equals("#tut_test5"))
        {
            turnOnTutorialGunFlashing();
        }
        
        windowManager.pushWindow(WindowManager.Window.GameTutorial, message, image);
    }

    void OnPress(bool pressed)
    {
        // Touch IDs are added on press and removed on release, so GameWorld.touches holds the
        // presses currently on the HUD.
        if (pressed)
            GameWorld.S.touches.Add(UICamera.currentTouchID);
        else
            GameWorld.S.touches.Remove(UICamera.currentTouchID);
    }

	#endregion

}
