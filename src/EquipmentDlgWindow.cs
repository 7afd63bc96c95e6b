/*
 * Shows a detail dialog for one upgrade item, with its title, description, icon and stat rows, and
 * lets the player equip it. The caller passes three show arguments: the item, a flag marking it as
 * already in use, and the equipment panel to refresh. _onAferShow stores them, adds a click
 * listener that closes the window, and renders through _updateState. onEquip finds whether the
 * item is a weapon or a building by searching the profile's available lists. It then writes the
 * item into the profile, saves, rebuilds the passed panel and closes.
 */
using System;
using UnityEngine;
using Core;
using GameData;
using GameData.Upgrades;

internal class EquipmentDlgWindow : BaseWindow
{

    #region Properties

	public UILabel lblTitle;
	public UILabel lblDesc;
    public UITexture imgIcon;
    public UISprite imgIconBg;
    public Transform equipButton;
    public int border = 30;
    public UILabel[] lbItemParam;
    public UILabel[] txtItemParam;

    private UpgradeData _item;
    private IEquipmentPanel _panel;
    private bool _isUsed = true;
    protected bool _buttonLoaded;

    #endregion

    #region Methods

    protected override void _onAwake()
    {
        if (GameManager.isGameStarted == true) return;
        // Outside a running battle, _item starts as the first available weapon, so the window has
        // an item before any show arguments arrive.
        _item = GameManager.menuProfile.getAvalibleWeapons()[0];
    }

    protected override void _onAferShow(params object[] args)
    {
        // Arguments are positional (item, in-use flag, panel), and a missing or mistyped entry
        // throws on the cast.
        _item = (UpgradeData)args[0];
        _isUsed = (bool)args[1];
        _panel = (IEquipmentPanel)args[2];

        // The listener sits on the window's own object, so a click on it closes the dialog.
        UIEventListener listener = gameObject.AddComponent<UIEventListener>();
        listener.onClick += delegate(GameObject go) {
            windowManager.popWindow(this);
        };
        _updateState();
    }

    private void _updateState()
    {
		//get button
        UIImageButton button = equipButton.GetComponentInChildren<UIImageButton>();
        UISprite sprite = button.gameObject.GetComponent<UISprite>();

		//populate all data on screen

        if (_item != null)
        {
			lblTitle.text = _item.locName;
			lblDesc.text = _item.locDesc;

            imgIcon.changeTexture(_item.icon);
            // Some icons needs to scale - so we need to scale background also
            imgIcon.setWidgetRes(imgIconBg, border);

            IUpgradableItem data = _item.obj.get<IUpgradableItem>();
            UpgradedData data_up = GameManager.menuProfile.getUpgradedData(data);
            // Stat rows are filled by UpgradeDlgWindow's shared helper from the item's upgradable
            // data and the profile's upgrade state for it.
            UpgradeDlgWindow.fillItemData(data, data_up, lbItemParam, txtItemParam);
        }

		//update button's state
        if (_isUsed)
        {
            // An item already in use gets the disabled sprite, a grey tint and no collider, so its
            // equip button cannot be clicked.
            sprite.spriteName = button.disabledSprite;
            sprite.color = Color.gray;
            button.GetComponent<Collider>().enabled = false;
        }
    }


    protected override bool _onProcessBack()
    {
        onClose();

        return true;
    }

    public void onClose()
    {
        windowManager.popWindow(this);
    }

    public void onEquip()
    {
        Core.Profile prof = GameManager.menuProfile;

        UpgradeData[] wpns = prof.getAvalibleWeapons();
        UpgradeData[] bldgs = prof.getAvalibleBuildings();

        // Reference equality against the available lists decides the kind of item, and weapons are
        // checked first.
        if (Array.Exists(wpns, x => { return x == _item; }))
        {
            prof.setCurrentWeapon(-1, _item);
            prof.save();
            UpgradeData[] cur_wpns = prof.getCurrentWeapons();
            // The panel is rebuilt from the profile after saving, so it shows the new equipped
            // set.
            _panel.init(cur_wpns, wpns);
        }
        else if (Array.Exists(bldgs, x => { return x == _item; }))
        {
            prof.setCurrentBuilding(-1, _item);
            prof.save();
            UpgradeData[] cur_bldgs = prof.getCurrentBuildings();
            _panel.init(cur_bldgs, bldgs);
        }
        else
        {
            // An item found in neither list is only logged, and the dialog still closes below.
            Debug.LogException(new Exception("Unable to determine type of upgrade"));
        }

        windowManager.popWindow(this);
    }

    #endregion

}
