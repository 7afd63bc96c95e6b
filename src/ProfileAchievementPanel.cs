/*
 * Fills one achievement card from a ProfileAchievment: name, icon, level, progress toward the next
 * level, rewards and a bonus line. Awake swaps each localization key field for its translated
 * text, so it must run before setAchievement. When a next level exists, the card shows progress
 * and rewards for that level. When none exists, it shows a full bar and the max level's goal, with
 * rewards hidden.
 */
using UnityEngine;
using System;
using Core;
using
    GameData.Achievments;


class ProfileAchievementPanel : MonoBehaviour
{
    public UISprite iconBackground;
    public UISprite iconBackgroundGray;
    public UISprite iconGold;
    public UITexture iconMain;
    public UISprite iconSilver;
    public UISprite iconWellDone;
    public UILabel labelDescription;
    public UILabel labelGold;
    public UILabel labelLevel;
    public UILabel labelName;
    public UILabel labelReward;
    public UILabel labelSilver;
    public UILabel labelTarget;
    public UILabel labelTargetGoal;
    public UISlider progressBar;
    public UILabel progressBarLabel;
    public UILabel lblNext;
    public UISprite imgTank;
    public UISprite imgEmp;

    /// <summary>
    /// Border passed to setWidgetRes when the main icon is sized against its background sprite.
    /// </summary>
    public int iconBorder = 20;

    /// <summary>
    /// These fields start as localization keys and hold translated text after Awake.
    /// </summary>
    string _target = "#achiev_target";

    string _reward = "#achiev_reward";

    string _completed = "#achiev_completed";

    string _silverName = "#ui_Silver";

    string _goldName = "#ui_Gold";

    string _addBaseHp = "#achiev_a_baseHp";
    string _addDamage = "#achiev_a_damage";
    string _addEnergy = "#achiev_a_energy";
    string _addSilver = "#achiev_a_silver";

    string _descBegin = "#achiev_descbeginning";
    string _descEnd = "#achiev_descend";

    ProfileAchievment _achievement;

    void Awake()
    {
        _target = LocDB.Get(_target);
        _reward = LocDB.Get(_reward);
        _completed = LocDB.Get(_completed);
        _silverName = LocDB.Get(_silverName);
        _goldName = LocDB.Get(_goldName);
        _addBaseHp = LocDB.Get(_addBaseHp);
        _addDamage = LocDB.Get(_addDamage);
        _addEnergy = LocDB.Get(_addEnergy);
        _addSilver = LocDB.Get(_addSilver);
        _descBegin = LocDB.Get(_descBegin);
        _descEnd = LocDB.Get(_descEnd);

        labelReward.text = _reward;
        imgEmp.enabled = false;
    }

    public void setAchievement(ProfileAchievment achievement, bool listItem = true)
    {
        _achievement = achievement;


        var data = _achievement.getData();
        var lvl = _achievement.getNextLevel();
        labelName.text = data.locName;
        iconMain.changeTexture(data.icon);
        iconMain.setWidgetRes(iconBackground, iconBorder);
        
        // List items show the current level plus one, and the detail view shows the next level
        // plus one. A level number of -1 gives 0, which hides the level label and switches to the
        // gray background.
        int curLevel = listItem ? _achievement.getCurrentLevelNumber()+1 : _achievement.getNextLevelNumber() + 1;
        Debug.Log("ACH: listItem:" + listItem + " curLevel: " + curLevel + " for ACH:" + achievement.getName());
        if (curLevel > 0)
        {
            labelLevel.text = curLevel.ToString();
            labelLevel.enabled = true;
        }
        else
        {
            labelLevel.enabled = false;
        }

        // A null next level means every level is done, and that shows the well-done mark.
        iconWellDone.enabled = lvl == null;
        bool curActive = curLevel > 0;
        iconBackground.enabled = curActive;
        iconBackgroundGray.enabled = !curActive;

        if (lvl != null)
        {
            labelTarget.text = _target;
            labelTargetGoal.text = lvl.locDesc;
            if (!listItem)
            {
                // In the detail view, the goal is wrapped in [ffe300]...[-] color markup. List
                // items start with an empty description that the bonus text below may extend.
                labelDescription.text = _descBegin + " [ffe300]" + lvl.locDesc + "[-] " + _descEnd;
            }
            else
            {
                labelDescription.text = string.Empty;
            }
            
            // The counter is capped at the goal so the bar never goes past full. Example: counter
            // 7 against a goal of 5 shows 5 and a full bar, while counter 3 gives 0.6.
            int count = Math.Min(_achievement.getCounter(), lvl.count);
            progressBar.value = (float)count / (float)lvl.count;
            progressBarLabel.text = count.ToString();
            progressBarLabel.enabled = count > 0;

            lblNext.text = lvl.count.ToString();
            // The reward caption shows if either currency reward is positive, and each currency's
            // label and icon toggle on their own.
            labelReward.enabled = lvl.rewardGold > 0 || lvl.rewardSilver > 0;
            if (lvl.rewardGold > 0)
            {
                labelGold.text = lvl.rewardGold.ToString();
                labelGold.enabled = true;
                iconGold.enabled = true;
            }
            else
            {
                labelGold.enabled = false;
                iconGold.enabled = false;
            }
            if (lvl.rewardSilver > 0)
            {
                labelSilver.text = lvl.rewardSilver.ToString();
                labelSilver.enabled = true;
                iconSilver.enabled = true;
            }
            else
            {
                labelSilver.enabled = false;
                iconSilver.enabled = false;
            }

            // Only the first positive bonus is appended, checked in the order base HP, damage,
            // energy, silver.
            if (lvl.addBaseHp > 0)
            {
                labelDescription.text += "+" + lvl.addBaseHp + " " + _addBaseHp;
                labelDescription.enabled = true;
            }
            else if (lvl.addDamage > 0)
            {
                GameData.PlayerTurretData turret = null;
                // A failed turret lookup for the weapon type is logged. The damage text is then
                // skipped, but the description still shows.
                try
                {
                    turret = GameData.Data.get<GameData.PlayerTurretData>(lvl.weaponType, GameData.DataType.PlayerTurret);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                if (turret != null)
                {
                    labelDescription.text += "+" + lvl.addDamage + " " + _addDamage;
                }
                labelDescription.enabled = true;
            }
            else if (lvl.addEnergy > 0)
            {
                labelDescription.text += "+" + lvl.addEnergy + " " + _addEnergy;
                labelDescription.enabled = true;
            }
            else if (lvl.addSilver > 0)
            {
                labelDescription.text += "+" + lvl.addSilver + " " + _addSilver;
                labelDescription.enabled = true;
            }
            else
            {
                labelDescription.enabled = true;
            }
        }
        else
        {
            // In the completed state the bar is full, and the target text comes from the max
            // level.
            labelLevel.text = _achievement.getNextLevelNumber().ToString();
            int count = _achievement.getMaxLevel().count;
            progressBarLabel.enabled = false;
            lblNext.text = count.ToString();
            lblNext.color = Color.white;
            progressBar.value = 1f;
            labelTarget.text = _target;
            labelTargetGoal.text = _achievement.getMaxLevel().locDesc;
            labelReward.enabled = false;
            labelGold.enabled = false;
            iconGold.enabled = false;
            labelSilver.enabled = false;
            iconSilver.enabled = false;
            labelDescription.enabled = false;
        }
    }
}
