/*
 * Upgrade details dialog for one UpgradeData, passed as the first show argument, that works on the
 * menu profile. _updateState fills in the title, icon, current and next values, level, cost and
 * unmet prerequisites. It also records the next level and its gold or silver cost in fields that
 * onUpgrade reads. onUpgrade checks both balances and opens the bank if either falls short;
 * otherwise it charges the cost, applies the upgrade, saves the profile, notifies the global
 * context and refreshes the dialog. Open-item entries show a table of the item's other parameters
 * instead of a current/next pair.
 */
using System;
using Core;
using GameData;
using GameData.Upgrades;
using UI;
using UnityEngine;

internal class UpgradeDlgWindow : BaseWindow
{
    public UILabel lblTitle;

    public UILabel lblDesc;

    public UILabel lblCost;

    public UILabel lblCostName;

    public UILabel lblLevel;

    public UITexture imgIcon;

    public UITexture imgIcon2;

    public UISprite imgIconBg;

    public UISprite imgCostGold;

    public UISprite imgCostSilver;

    public Transform UpgradeButton;

    public GameObject pUpgrade;

    public UILabel txtParam;

    public UILabel txtCurrent;

    public UILabel txtNext;

    public UILabel lbNext;

    public GameObject pItem;

    public UILabel[] lbItemParam;

    public UILabel[] txtItemParam;

    public UIPanel pPrerequisites;

    public UIFont pPrFont;

    public int imgBorder = 10;

    public int pPrFontSize = 44;

    private UpgradeData _upgradeData;

    private Profile _currentProfile;

    private int _nextUpgradeLevel;

    private int _goldCost;

    private int _silverCost;

    protected override void _onAwake()
    {
        // Outside a started game, this defaults to the menu profile's first available weapon, so
        // the dialog has data before any show arguments arrive.
        if (!GameManager.isGameStarted)
        {
            _currentProfile = GameManager.menuProfile;
            _upgradeData = GameManager.menuProfile.getAvalibleWeapons()[0];
        }
    }

    protected override void _onAferShow(params object[] args)
    {
        _currentProfile = GameManager.menuProfile;
        _upgradeData = (UpgradeData)args[0];
        UIEventListener listener = base.gameObject.AddComponent<UIEventListener>();
        listener.onClick += delegate
        {
            windowManager.popWindow(this, null);
        };
        _updateState();
    }

    /// <summary>
    /// Swaps in the disabled sprite, greys it, and turns off its collider so it no longer receives
    /// clicks.
    /// </summary>
    private void _disableButton(UIImageButton button)
    {
        UISprite sprite = button.GetComponent<UISprite>();
        sprite.spriteName = button.disabledSprite;
        sprite.color = Color.gray;
        button.GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// Only one currency is charged: setting one cost zeroes the other, so onUpgrade's balance
    /// check and deductions use just this one.
    /// </summary>
    private void _setGoldCost(int cost)
    {
        imgCostSilver.enabled = false;
        imgCostGold.enabled = true;
        _silverCost = 0;
        _goldCost = cost;
        lblCost.text = cost.ToString();
    }

    private void _setSilverCost(int cost)
    {
        imgCostGold.enabled = false;
        imgCostSilver.enabled = true;
        _goldCost = 0;
        _silverCost = cost;
        lblCost.text = cost.ToString();
    }

    /// <summary>
    /// Walks all upgrade entries in data order and lists each non-open-item entry whose target is
    /// refItem, one per row, stopping when the rows run out; leftover rows are blanked. For
    /// example, with four label rows and two matches, rows 0 and 1 get a name and value and rows 2
    /// and 3 are cleared.
    /// </summary>
    public static void fillItemData(IUpgradableItem refItem, UpgradedData currentData, UILabel[] labels, UILabel[] values)
    {
        int row = 0;
        foreach (UpgradeData item in GameData.Data.get<UpgradeData>(DataType.Upgrade))
        {
            // The target is compared with refItem by reference, since both are interface-typed.
            if (!item.openItem && !(item.obj.get<IUpgradableItem>() != refItem))
            {
                labels[row].text = item.locParamName;
                values[row].text = item.getValueStr(currentData);
                row++;
                if (row >= labels.Length)
                {
                    break;
                }
            }
        }
        for (int i = row; i < labels.Length; i++)
        {
            labels[i].text = string.Empty;
            values[i].text = string.Empty;
        }
    }

    private void _updateState()
    {
        UIImageButton upgradeImageButton = UpgradeButton.GetComponentInChildren<UIImageButton>();
        lblCostName.text = LocDB.Get("#param_cost");
        lblTitle.text = _upgradeData.locName;
        lblDesc.text = _upgradeData.locDesc;
        imgIcon.changeTexture(_upgradeData.icon);
        // Textures under 120 pixels tall are shown in the second icon widget instead, and the
        // first widget is hidden.
        if (imgIcon.mainTexture.height < 120)
        {
            imgIcon.enabled = false;
            imgIcon2.changeTexture(_upgradeData.icon);
            imgIcon2.enabled = true;
        }
        else
        {
            imgIcon.enabled = true;
            imgIcon2.enabled = false;
        }
        bool canUpgrade = _currentProfile.canUpgrade(_upgradeData);
        int upgradeLevel = _currentProfile.getUpgradeLevel(_upgradeData);
        bool isMaxLevel = upgradeLevel == _upgradeData.getMaxLevel();
        _nextUpgradeLevel = upgradeLevel + 1;
        GameData.IUpgradableItem upgradableItem = _upgradeData.obj.get<GameData.IUpgradableItem>();
        UpgradedData upgradedData = _currentProfile.getUpgradedData(upgradableItem);
        if (_upgradeData.openItem)
        {
            pUpgrade.SetActive(false);
            pItem.SetActive(true);
            fillItemData(upgradableItem, upgradedData, lbItemParam, txtItemParam);
        }
        else
        {
            pUpgrade.SetActive(true);
            pItem.SetActive(false);
            txtParam.text = _upgradeData.locParamName;
            txtCurrent.text = _upgradeData.getValueStr(upgradedData);
            if (isMaxLevel)
            {
                lbNext.gameObject.SetActive(false);
                txtNext.gameObject.SetActive(false);
            }
            else
            {
                // Computes the item's data as if this upgrade were at the next level, to preview
                // the value after buying.
                UpgradedData dataWith = _currentProfile.getUpgradedData(upgradableItem, _upgradeData.name, _nextUpgradeLevel);
                lbNext.gameObject.SetActive(true);
                txtNext.gameObject.SetActive(true);
                txtNext.text = _upgradeData.getValueStr(dataWith);
            }
        }
        // Level 0 means nothing has been bought yet, so the level badge is hidden.
        if (upgradeLevel > 0)
        {
            lblLevel.enabled = true;
            lblLevel.text = upgradeLevel.ToString();
        }
        else
        {
            lblLevel.enabled = false;
        }
        // At max level the cost widgets are hidden, and the upgrade button is disabled further
        // down.
        if (isMaxLevel)
        {
            lblCostName.enabled = false;
            lblCost.enabled = false;
            imgCostGold.enabled = false;
            imgCostSilver.enabled = false;
        }
        else
        {
            int cost = _upgradeData.getCost(_nextUpgradeLevel);
            // Any money type other than the exact string Gold is charged as silver.
            if (_upgradeData.getMoneyType(_nextUpgradeLevel) == "Gold")
            {
                _setGoldCost(cost);
            }
            else
            {
                _setSilverCost(cost);
            }
        }
        if (!canUpgrade)
        {
            pPrerequisites.gameObject.SetActive(true);
            if (_upgradeData.needOpenAll != null)
            {
                // Keeps only the prerequisites whose required upgrade is still below the needed
                // level; met ones are not drawn.
                OpenPrerequsite[] unmet = Array.FindAll(_upgradeData.needOpenAll, (OpenPrerequsite x) => _currentProfile.getUpgradeLevel(x.name.get<UpgradeData>()) < x.level);
                int unmetCount = unmet.Length;
                float finalClipWitdh = pPrerequisites.finalClipRegion.w;
                // Splits the clip width evenly across the unmet prerequisites and centres the
                // first column: a 300-wide region with 3 icons gives columns 100 wide, centred at
                // -100, 0 and 100.
                float columnWidth = pPrerequisites.finalClipRegion.z / unmetCount;
                float firstColumnX = (0f - pPrerequisites.finalClipRegion.z) / 2f + columnWidth / 2f;
                for (int i = 0; i < unmetCount; i++)
                {
                    OpenPrerequsite openPrerequsite = unmet[i];
                    UpgradeData upgradeData = openPrerequsite.name.get<UpgradeData>();
                    UITexture prerequisiteIcon = NGUITools.AddWidget<UITexture>(pPrerequisites.gameObject);
                    prerequisiteIcon.name = "imgPr" + (i + 1).ToString();
                    prerequisiteIcon.changeTexture(upgradeData.icon);
                    prerequisiteIcon.transform.localPosition = new Vector3(firstColumnX + i * columnWidth, 0f, 0f);
                    // Each icon is one column wide and as tall as the clip region.
                    prerequisiteIcon.setWidgetRes((int)columnWidth, (int)finalClipWitdh);
                    // A level badge is drawn only for requirements above level 1, in red at the
                    // icon's top-left corner.
                    if (openPrerequsite.level > 1)
                    {
                        UILabel levelLabel = NGUITools.AddWidget<UILabel>(pPrerequisites.gameObject);
                        levelLabel.name = "lblLevel" + (i + 1).ToString();
                        levelLabel.color = Color.red;
                        levelLabel.pivot = UIWidget.Pivot.TopLeft;
                        levelLabel.transform.localPosition = new Vector3(prerequisiteIcon.transform.localPosition.x - prerequisiteIcon.width / 2f, prerequisiteIcon.transform.localPosition.y + prerequisiteIcon.height / 2f, 0f);
                        levelLabel.bitmapFont = pPrFont;
                        levelLabel.fontSize = pPrFontSize;
                        levelLabel.text = openPrerequsite.level.ToString();
                    }
                }
            }
        }
        else
        {
            pPrerequisites.gameObject.SetActive(false);
        }
        // The button is disabled either at max level or when prerequisites block the upgrade.
        if (isMaxLevel || !canUpgrade)
        {
            _disableButton(upgradeImageButton);
        }
    }

    protected override bool _onProcessBack()
    {
        onClose();
        return true;
    }

    public void onClose()
    {
        windowManager.popWindow(this, null);
    }

    public void onUpgrade()
    {
        // Costs come from the last _updateState; the unused currency is zero, so only the charged
        // one can fail the check.
        if (_currentProfile.getGold() < _goldCost || _currentProfile.getSilver() < _silverCost)
        {
            GameManager.S.windowManager.pushWindow(WindowManager.Window.Bank, new object[0]);
            return;
        }
        _currentProfile.changeGold(-_goldCost);
        _currentProfile.changeSilver(-_silverCost);
        _currentProfile.doUpgrade(_upgradeData.name, _nextUpgradeLevel);
        // Saved right after charging and upgrading, before the global notification and the
        // refresh.
        _currentProfile.save();
        GlobalCtx.S.doOnUpgrade(_upgradeData.name);
        // The refresh shows the new level and next cost, and at the top level it disables the
        // button.
        _updateState();
    }
}
