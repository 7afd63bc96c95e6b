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
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using ttCore;

namespace Core {
public class ProfileAchievment {
  /// <summary>
  /// Persisted state is only this name, _counter and _nextLevel. The data and the checker are
  /// rebuilt by restore after a load.
  /// </summary>
  private string _name;
  /// <summary>
  /// This counter is cumulative. It is never reset when a level is advanced, so level counts
  /// compare against the running total.
  /// </summary>
  private int _counter = 0;
  /// <summary>
  /// This is an index into condition.levels. It equals levels.Length once every level is opened.
  /// </summary>
  private int _nextLevel = 0;

  private AchievmentData      _data;
  /// <summary>
  /// Built by reflection in restore. It receives this record in restore, so it can call
  /// incrementCounter.
  /// </summary>
  private AchievmentCheck     _condition;

  /// <summary>
  /// Writes one nested element inside the a__achievments block that Profile._toBytes writes, using
  /// the same tag scheme of code, underscore and field name.
  /// </summary>
  public void save (StreamWriter writer) {
    writer.WriteLine( "\t\t<ProfileAchievment class=\"Core.ProfileAchievment\">");
    writer.WriteLine( "\t\t\t<s__name>"+_name+"</s__name>");
    writer.WriteLine( "\t\t\t<i__counter>"+_counter+"</i__counter>");
    writer.WriteLine( "\t\t\t<i__nextLevel>"+_nextLevel+"</i__nextLevel>");
    writer.WriteLine( "\t\t</ProfileAchievment>");
  }

  /// <summary>
  /// Binding the data first lets restore skip the lookup by name.
  /// </summary>
  public void create (AchievmentData aData) {
    _name = aData.name;
    _data = aData;
    restore();
  }

  /// <summary>
  /// Needs either _data (after create) or _name (after a load). Calling it again builds a fresh
  /// checker.
  /// </summary>
  public void restore () {
    if (_data == null) {
      _data = Data.get<AchievmentData>(_name, DataType.Achievment);
    }
    // The checker class is the condition's type name without its first character. For example, a
    // condition of type AVisitDays gives Core.Achievments.VisitDays.
    string className = "Core.Achievments."+_data.condition.GetType().Name.Substring(1);
    try {
      // The class name is looked up without an assembly name, so the checker type must be in an
      // assembly Type.GetType searches that way. If it is not found, the null type makes Activator
      // throw, and that is logged and rethrown.
      Type type = Type.GetType(className);
      _condition = Activator.CreateInstance(type) as AchievmentCheck;
    } catch (Exception ex) {
      Debug.LogException(ex);
      throw new Exception("Cannot create checker class '"+className+"'", ex);
    }
    _condition.restore(_data.condition, this);
  }

  public int getCounter() {
    return _counter;
  }
  /// <summary>
  /// The counter stops growing only when all levels are opened, so it can run past the next level's
  /// count. Each step is also reported by 1 under the next level's googleId, if it has one.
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
  /// <summary>
  /// Returns -1 while no level has been reached yet.
  /// </summary>
  public int getCurrentLevelNumber () {
    return _nextLevel-1;
  }

  /// <summary>
  /// Null means nothing is left to earn, and every caller here treats it that way.
  /// </summary>
  public ConditionLevel getNextLevel () {
    if (isFullOpened()) { return null; }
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
  /// Advances exactly one level and does not check the counter, so callers go through canAdvance
  /// first, as Profile.checkAchievments does. Rewards are applied before _nextLevel++, and p.save()
  /// runs after both, so the written file holds the rewards together with the new level. With level
  /// counts 5 and 10, a counter of 5 opens level 0, and the next level needs a total of 10.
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
    p.save();
    // Each achievement name is recorded only once in the mission list, however many levels it
    // opens.
    if (GlobalCtx.S != null && !GlobalCtx.S.g_missionAchievments.Contains(_data.name)) {
      GlobalCtx.S.g_missionAchievments.Add(_data.name);
    }
    return true;
  }

  /// <summary>
  /// Gives the same result as isLevelCompleted. The profile argument is not read.
  /// </summary>
  public bool canAdvance (Profile p) {
    ConditionLevel cl = getNextLevel();
    if (cl == null) { return false; }
    if (cl.count <= _counter) { return true; }
    return false;
  }


  // checks
  public void onAbilityUsed (AbilityData data) {
    // Once every level is opened, the checker gets no more events.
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
  /// <summary>
  /// Returns null when the condition has no levels.
  /// </summary>
  public ConditionLevel getMaxLevel () {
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

// One save slot. The file is the XML the ObjectReader reads: <Profile class="Core.Profile"> with
// one element per field (code _ field name); achievement checkers and data links are not saved
// and come back in afterLoad.
public class Profile {
  private int _id = -1;                 // slot index, -1 = child mode (never saved)
  private int _level = 0;
  private int _gold = 0;
  private int _silver = 0;
  private string _difficulty = string.Empty;
  private bool _realMoney = false;      // set only by a real-money purchase
  public  int _winCounter = 0;          // -1 = never ask for a rating again
  private string _lastVisit = string.Empty;
  /// <summary>
  /// This is the 1-based position in the visit streak, and rewards[_visitDay-1] is the silver paid
  /// for it.
  /// </summary>
  private int _visitDay = 0;
  /// <summary>
  /// Counts the distinct calendar days on which DoVisitToday ran.
  /// </summary>
  private int _daysInGame = 0;
  private ExtraUpgrade _exUpgrade = new ExtraUpgrade();
  public  string[] usedWeapons = new string[GameConstants.maxWeaponSlots];     // PlayerTurretData names
  public  string[] usedBuildings = new string[GameConstants.maxBuildingSlots]; // BuildingData names, "" = empty slot
  private List<string> _tutorials = new List<string>();
  private List<ProfileUpgrade> _upgrades = new List<ProfileUpgrade>();
  private List<ProfileAchievment> _achievments = new List<ProfileAchievment>();

  public Profile () {}
  public Profile (int id) { _id = id; }

  public static string GetProfileName (int index) { return "profile"+index+".xml"; }
  public static string makeFileName (int index) { return GetProfileName(index); }

  /// <summary>
  /// Returns null when the slot has no file. The caller owns the returned stream.
  /// </summary>
  public static Stream OpenReadStream (int index) {
    string path = FileSystem.makeFullPath(makeFileName(index));
    return File.Exists(path) ? File.OpenRead(path) : null;
  }

  // The packed form is the file's own bytes (UTF-8).
  public static MemoryStream UnpackToMemoryStream (byte[] buffer) {
    return (buffer == null || buffer.Length == 0) ? null : new MemoryStream(buffer);
  }

  /// <summary>
  /// Returns null after logging when serializing fails, instead of throwing as save does.
  /// </summary>
  public byte[] Pack () {
    try {
      return _toBytes();
    } catch (Exception e) {
      Debug.LogException(e);
      return null;
    }
  }

  // New slot: startup money, the first difficulty, every item whose opening upgrade costs nothing
  // (the first of them equipped), one record per achievement.
  public void createNew () {
    // Runs before every Data lookup below.
    Data.create();
    _gold = Data.globals.startupGold;
    _silver = Data.globals.startupSilver;
    _difficulty = Data.get<DifficultyData>(DataType.Difficulty).First().name;
    foreach (UpgradeData u in Data.get<UpgradeData>(DataType.Upgrade)) {
      // Only UpgradeSingle items whose level 1 costs nothing are granted, at level 1.
      if (u is UpgradeSingle && u.getCost(1) == 0) { _setLevel(u.name, 1); }
    }
    // This runs after the upgrades are set, so the available lists already see them. Slots beyond
    // the available items get "".
    _fill(usedWeapons, getAvalibleWeapons());
    _fill(usedBuildings, getAvalibleBuildings());
    foreach (AchievmentData a in Data.get<AchievmentData>(DataType.Achievment)) {
      ProfileAchievment pa = new ProfileAchievment();
      pa.create(a);
      _achievments.Add(pa);
    }
  }

  // Child mode keeps no achievements.
  public void setupChildMode () {
    _achievments.Clear();
  }

  // Restores the checkers of the saved achievements, adds those new in data, drops those gone.
  public void afterLoad () {
    // The result follows data order, and checkAchievments returns the first match in that order.
    List<ProfileAchievment> list = new List<ProfileAchievment>();
    foreach (AchievmentData a in Data.get<AchievmentData>(DataType.Achievment)) {
      ProfileAchievment pa = _achievments.Find(x => x.getName() == a.name);
      if (pa != null) { pa.restore(); } else { pa = new ProfileAchievment(); pa.create(a); }
      list.Add(pa);
    }
    _achievments = list;
  }

  /// <summary>
  /// Child mode (_id &lt; 0) never writes. Otherwise the whole file is replaced with the current
  /// state.
  /// </summary>
  public void save () {
    if (_id < 0) { return; }
    string path = FileSystem.makeFullPath(makeFileName(_id));
    File.WriteAllBytes(path, _toBytes());
  }

  byte[] _toBytes () {
    // StreamWriter's default encoding is UTF-8 without a byte order mark. That matches
    // UnpackToMemoryStream, which takes the bytes as they are.
    MemoryStream ms = new MemoryStream();
    using (StreamWriter w = new StreamWriter(ms)) {
      w.WriteLine("<Profile class=\"Core.Profile\">");
      _field(w, "i__id", _id);
      _field(w, "i__level", _level);
      _field(w, "i__gold", _gold);
      _field(w, "i__silver", _silver);
      _field(w, "s__difficulty", _difficulty);
      _field(w, "b__realMoney", _realMoney ? "true" : "false");
      _field(w, "i__winCounter", _winCounter);
      _field(w, "s__lastVisit", _lastVisit);
      _field(w, "i__visitDay", _visitDay);
      _field(w, "i__daysInGame", _daysInGame);
      w.WriteLine("\t<o__exUpgrade>");
      _exUpgrade.save(w);
      w.WriteLine("\t</o__exUpgrade>");
      _list(w, "a_usedWeapons", usedWeapons);
      _list(w, "a_usedBuildings", usedBuildings);
      _list(w, "a__tutorials", _tutorials);
      w.WriteLine("\t<a__upgrades>");
      foreach (ProfileUpgrade u in _upgrades) {
        w.WriteLine("\t\t<ProfileUpgrade class=\"Core.ProfileUpgrade\">");
        _field(w, "s_name", u.name);
        _field(w, "i_level", u.level);
        w.WriteLine("\t\t</ProfileUpgrade>");
      }
      w.WriteLine("\t</a__upgrades>");
      w.WriteLine("\t<a__achievments>");
      foreach (ProfileAchievment a in _achievments) { a.save(w); }
      w.WriteLine("\t</a__achievments>");
      w.WriteLine("</Profile>");
    }
    // MemoryStream.ToArray still works after the writer has closed the stream.
    return ms.ToArray();
  }

  static void _field (StreamWriter w, string tag, object v) {
    // The invariant culture keeps numbers unlocalized, and escaping keeps the XML well-formed. A
    // null value converts to "".
    w.WriteLine("\t<"+tag+">"+SecurityElement.Escape(Convert.ToString(v, CultureInfo.InvariantCulture))+"</"+tag+">");
  }

  static void _list (StreamWriter w, string tag, IEnumerable<string> items) {
    w.WriteLine("\t<"+tag+">");
    // Null slots are written as empty elements, so the array length survives.
    foreach (string s in items) { w.WriteLine("\t\t<s>"+SecurityElement.Escape(s ?? string.Empty)+"</s>"); }
    w.WriteLine("\t</"+tag+">");
  }

  public int getId () { return _id; }
  public int getCurrentLevel () { return _level; }
  public void setCurrentLevel (int level) { _level = level; }

  // money
  public int getGold () { return _gold; }
  public int getSilver () { return _silver; }
  /// <summary>
  /// There is no lower bound: a negative delta can take money below zero, so callers check the
  /// balance. Nothing is saved here.
  /// </summary>
  public void changeGold (int delta) { _gold += delta; _moneyChanged(); }
  public void changeSilver (int delta) { _silver += delta; _moneyChanged(); }
  void _moneyChanged () { if (GlobalCtx.S != null) { GlobalCtx.S.doOnMoneyChanged(); } }
  public bool hasSpentRealMoney () { return _realMoney; }
  public void setRealMoneySpent () { _realMoney = true; }
  public List<ProfileAchievment> getAchievments () { return _achievments; }

  public ExtraUpgrade getExUpgrade () { return _exUpgrade; }
  public DifficultyData getDifficulty () { return Data.get<DifficultyData>(_difficulty, DataType.Difficulty); }

  // upgrades: level 0 = not bought
  public int getUpgradeLevel (string upgradeName) {
    ProfileUpgrade u = _upgrades.Find(x => x.name == upgradeName);
    return u != null ? u.level : 0;
  }
  public int getUpgradeLevel (UpgradeData upgrade) { return upgrade != null ? getUpgradeLevel(upgrade.name) : 0; }

  /// <summary>
  /// Keeps at most one record per name, created the first time a level is set.
  /// </summary>
  void _setLevel (string name, int level) {
    ProfileUpgrade u = _upgrades.Find(x => x.name == name);
    if (u == null) { _upgrades.Add(u = new ProfileUpgrade { name = name }); }
    u.level = level;
  }

  // Sets the absolute level and tells each achievement.
  public void doUpgrade (string upgradeName, int level) {
    _setLevel(upgradeName, level);
    UpgradeData data = Data.get<UpgradeData>(upgradeName, DataType.Upgrade);
    foreach (ProfileAchievment a in _achievments) { a.onItemUpgraded(data, level); }
  }

  /// <summary>
  /// Every prerequisite must be at or above its level. An empty array passes, because TrueForAll is
  /// true on no elements.
  /// </summary>
  public bool canUpgrade (UpgradeData upgrade) {
    return upgrade.needOpenAll == null
      || Array.TrueForAll(upgrade.needOpenAll, x => getUpgradeLevel(x.name.get<UpgradeData>()) >= x.level);
  }

  public UpgradedData getUpgradedData (IUpgradableItem item) { return getUpgradedData(item, null, 0); }

  // The item's stats with every upgrade of it applied in data order; upgradeName, if given, at level.
  public UpgradedData getUpgradedData (IUpgradableItem item, string upgradeName, int level) {
    UpgradedData d = item.getData(_exUpgrade);
    foreach (UpgradeData u in Data.get<UpgradeData>(DataType.Upgrade)) {
      if (u.obj == null || u.obj.get<IUpgradableItem>() != item) { continue; }
      int l = (u.name == upgradeName) ? level : getUpgradeLevel(u.name);
      if (l > 0) { u.doChange(l, d); }
    }
    return d;
  }

  // An ability without an opening upgrade is always available.
  public bool itemIsUnlocked (AbilityData data) {
    UpgradeData u = _items<UpgradeAbilityNew>().FirstOrDefault(x => x.obj.getName() == data.name);
    return u == null || getUpgradeLevel(u) > 0;
  }

  // loadout: items are their opening upgrades (UpgradeTurretNew / UpgradeBuildingNew)
  IEnumerable<UpgradeData> _items<T> () where T : UpgradeData {
    return Data.get<UpgradeData>(DataType.Upgrade).Where(u => u is T);
  }
  /// <summary>
  /// Keeps the slot order and length. An empty or unknown name gives a null entry.
  /// </summary>
  UpgradeData[] _current<T> (string[] used) where T : UpgradeData {
    UpgradeData[] all = _items<T>().ToArray();
    return Array.ConvertAll(used, n => Array.Find(all, u => u.obj.getName() == n));
  }
  /// <summary>
  /// An item is available once its opening upgrade has level &gt; 0. Results come in data order.
  /// </summary>
  public UpgradeData[] getAvalibleWeapons () { return _items<UpgradeTurretNew>().Where(u => getUpgradeLevel(u) > 0).ToArray(); }
  public UpgradeData[] getAvalibleBuildings () { return _items<UpgradeBuildingNew>().Where(u => getUpgradeLevel(u) > 0).ToArray(); }
  public UpgradeData[] getCurrentWeapons () { return _current<UpgradeTurretNew>(usedWeapons); }
  public UpgradeData[] getCurrentBuildings () { return _current<UpgradeBuildingNew>(usedBuildings); }
  public void setCurrentWeapon (int slot, UpgradeData item) { _equip(usedWeapons, slot, item); }
  public void setCurrentBuilding (int slot, UpgradeData item) { _equip(usedBuildings, slot, item); }

  static void _fill (string[] used, UpgradeData[] items) {
    // Items beyond the slot count are left out.
    for (int i = 0; i < used.Length; ++i) { used[i] = i < items.Length ? items[i].obj.getName() : string.Empty; }
  }

  // slot -1: nothing if already equipped, else the first empty slot, else the last one.
  static void _equip (string[] used, int slot, UpgradeData item) {
    // A null item clears the slot. With slot -1, a null item finds an existing empty slot and does
    // nothing. For example, ["a","","b"] with item c at -1 fills index 1.
    string n = item != null ? item.obj.getName() : string.Empty;
    // An explicit slot is written without a duplicate check.
    if (slot < 0) {
      if (Array.IndexOf(used, n) >= 0) { return; }
      slot = Array.FindIndex(used, string.IsNullOrEmpty);
      if (slot < 0) { slot = used.Length-1; }
    }
    used[slot] = n;
  }

  // achievements: the first one ready to advance, else null
  public ProfileAchievment checkAchievments () { return _achievments.Find(a => a.canAdvance(this)); }
  public void onMissionEnded () { foreach (ProfileAchievment a in _achievments) { a.onMissionEnded(); } }
  public void onEnemyKilled (EnemyData e) { foreach (ProfileAchievment a in _achievments) { a.onEnemyKilled(e); } }
  public void onAbilityUsed (AbilityData d) { foreach (ProfileAchievment a in _achievments) { a.onAbilityUsed(d); } }

  public bool isTutorialShown (string windowName) { return _tutorials.Contains(windowName); }
  public void setTutorialShown (string windowName) {
    // Saves only on the first showing of each window.
    if (!_tutorials.Contains(windowName)) { _tutorials.Add(windowName); save(); }
  }

  // Once a calendar day: the day of the visit streak (1..everyDay.Length, back to 1 after the last
  // day or a missed day), credited in silver; 0 when today was already visited or there are no
  // daily rewards.
  public int DoVisitToday () {
    DateTime today = DateTime.Now.Date;
    // The key uses the local date, so a second call on the same day pays nothing.
    if (_lastVisit == _dayKey(today)) { return 0; }
    int[] rewards = Data.globals.everyDay ?? new int[0];
    // For example, with 7 rewards, yesterday's visit and _visitDay 3, the streak gives 4 and pays
    // rewards[3]. With _visitDay 7, or a missed day, the streak restarts at 1.
    bool streak = _lastVisit == _dayKey(today.AddDays(-1)) && _visitDay < rewards.Length;
    _visitDay = rewards.Length == 0 ? 0 : streak ? _visitDay+1 : 1;
    _lastVisit = _dayKey(today);
    _daysInGame++;
    // Visit-day achievements are counted once per calendar day, before the silver is paid.
    foreach (ProfileAchievment a in _achievments) { if (a.getData().condition is AVisitDays) { a.incrementCounter(); } }
    if (_visitDay > 0) { changeSilver(rewards[_visitDay-1]); }
    save();
    return _visitDay;
  }
  public int GetDaysInGame () { return _daysInGame; }

  /// <summary>
  /// A fixed format in the invariant culture keeps stored keys comparable under any locale.
  /// </summary>
  static string _dayKey (DateTime d) { return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
}

}

// Namespaces the usings at the top name; nothing from them is used.
namespace Core.Utils {}
namespace Core.Inapps {}
namespace GameData.Missions {}
