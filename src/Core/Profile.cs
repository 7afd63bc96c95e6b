// User profile
using System;
using System.IO;
using UnityEngine;
using ttData;
using Core;
using Core.Utils;
using Core.Achievments;
using Core.Inapps;
using GameData;
using GameData.Achievments;
using GameData.Missions;
using GameData.Upgrades;

namespace Core {
public class ProfileAchievment {
  private string _name;
  private int _counter = 0;
  private int _nextLevel = 0;

  private AchievmentData      _data;
  private AchievmentCheck     _condition;

  public void save (StreamWriter writer) {
    writer.WriteLine( "\t\t<ProfileAchievment class=\"Core.ProfileAchievment\">");
    writer.WriteLine( "\t\t\t<s__name>"+_name+"</s__name>");
    writer.WriteLine( "\t\t\t<i__counter>"+_counter+"</i__counter>");
    writer.WriteLine( "\t\t\t<i__nextLevel>"+_nextLevel+"</i__nextLevel>");
    writer.WriteLine( "\t\t</ProfileAchievment>");
  }

  public void create (AchievmentData aData) {
    _name = aData.name;
    _data = aData;
    restore();
  }

  public void restore () {
    if (_data == null) {
      _data = Data.get<AchievmentData>(_name, DataType.Achievment);
    }
    // The checker type name is the condition's type name minus its first character, placed in
    // Core.Achievments; both classes must follow that naming.
    string className = "Core.Achievments."+_data.condition.GetType().Name.Substring(1);
    try {
      Type type = Type.GetType(className);
      _condition = Activator.CreateInstance(type) as AchievmentCheck;
    } catch (Exception ex) {
      Debug.LogException(ex);
      // Rethrows so a profile with an unknown checker fails to load instead of running with a null
      // condition.
      throw new Exception("Cannot create checker class '"+className+"'", ex);
    }
    _condition.restore(_data.condition, this);
  }

  public int getCounter() {
    return _counter;
  }
  /// <summary>
  /// Counting stops once every level is opened; the online increment is sent only when the next
  /// level has a googleId.
  /// </summary>
  public void incrementCounter() {
    if (!isFullOpened()) {
      _counter++;
      ConditionLevel cl = getNextLevel();
      if (cl != null && !string.IsNullOrEmpty(cl.googleId)) {
        GameManager.S.gpgsManager.IncrementAchievement(cl.googleId, 1);
      }
    }
  }

  public int getNextLevelNumber () {
    return _nextLevel;
  }
  public int getCurrentLevelNumber () {
    // Returns -1 before the first level is reached.
    return _nextLevel-1;
  }

  public ConditionLevel getNextLevel () {
    if (isFullOpened()) { return null; }
    // _nextLevel indexes condition.levels and stays in range because isFullOpened is checked
    // first.
    return _data.condition.levels[_nextLevel];
  }

  public bool isFullOpened () {
    return _nextLevel >= _data.condition.levels.Length;
  }

  public bool isLevelCompleted () {
    ConditionLevel cl = getNextLevel();
    if (cl == null) { return false; }
    return (_counter >= cl.count);
  }


  /// <summary>
  /// Grants the next level's rewards, moves to the following level and saves the profile; returns
  /// false when no level remains. The counter is not reset, so it accumulates across levels.
  /// </summary>
  public bool advanceLevel (Profile p) {
    ConditionLevel cl = getNextLevel();
    if (cl == null) { return false; }

    if (!string.IsNullOrEmpty(cl.googleId)) {
      GameManager.S.gpgsManager.FlushAchievement(cl.googleId);
    }
    if (cl.rewardGold > 0) {
      p.changeGold(cl.rewardGold);
      if (GlobalCtx.S != null) { GlobalCtx.S.g_goldBonusAdd += cl.rewardGold; }
    }
    if (cl.rewardSilver > 0) {
      p.changeSilver(cl.rewardSilver);
      if (GlobalCtx.S != null) { GlobalCtx.S.g_silverBonusAdd += cl.rewardSilver; }
    }
    if (cl.addBaseHp > 0) { p.getExUpgrade().extraBaseHp += cl.addBaseHp; }
    if (cl.addEnergy > 0) { p.getExUpgrade().extraEnergy += cl.addEnergy; }
    if (cl.addSilver > 0) { p.getExUpgrade().extraSilver += cl.addSilver; }
    if (cl.addDamage > 0 && cl.weaponType != null) {
      Debug.LogWarning(">>>>>>>>>>>>>>>>>>>>>>>> TRY ADD DAMAGE: " + cl.addDamage);
    }
    _nextLevel++;
    // Saved after _nextLevel++ so the stored level matches the rewards already granted.
    p.save();
    // Records each achievement name once per mission, even if several levels advance.
    if (GlobalCtx.S != null && !GlobalCtx.S.g_missionAchievments.Contains(_data.name)) {
      GlobalCtx.S.g_missionAchievments.Add(_data.name);
    }
    return true;
  }

  public bool canAdvance (Profile p) {
    ConditionLevel cl = getNextLevel();
    if (cl == null) { return false; }
    if (cl.count <= _counter) { return true; }
    return false;
  }


  // checks
  public void onAbilityUsed (AbilityData data) {
    if (isFullOpened()) { return; }
    _condition.onAbilityUsed(data);
  }
  public void onItemUpgraded (UpgradeData data, int newLevel) {
    if (isFullOpened()) { return; }
    _condition.onItemUpgraded(data, newLevel);
  }
  public void onMissionEnded () {
    if (isFullOpened()) { return; }
    _condition.onMissionEnded();
  }
  public void onEnemyKilled (EnemyData data) {
    if (isFullOpened()) { return; }
    _condition.onEnemyKilled(data);
  }

  public AchievmentData getData () {
    return _data;
  }
  public ConditionLevel getMaxLevel () {
    // Null when the condition has no levels.
    return (_data.condition.levels != null && _data.condition.levels.Length > 0 ?
              _data.condition.levels[_data.condition.levels.Length-1] : null );
  }
  public string getName () {
    return _name;
  }

}

public class ProfileUpgrade {
  public string name;
  public int    level;
}

}
