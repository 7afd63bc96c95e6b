/*
 * Holds the effect prefabs and the enemy colors shared by the scene, exposed through S once Awake
 * runs in play mode. Awake also fills the player, enemy and bullet layer masks in GameConstants.
 * The cache methods reserve pooled copies of the effects in a MultiObjectPool given by the caller.
 * The sound and music flags are read lazily from PlayerPrefs, and setting them mutes SoundManager
 * and saves.
 */
using UnityEngine;
using Core.Utils;
using System;

public class GlobalPrefabs: MonoBehaviour {

  /// <summary>
  /// __COUNT sizes the color array, and each value indexes _colors.
  /// </summary>
  public enum EnemyColorType: int {
    Red,
    Blue,
    Green,
    Violet,
    Yellow,
    Orange,
    White,
    Black,
    __COUNT
  }
  // fields
  public GameObject    explosion;
  public Ability_AOE_FX aoeFX;
  public Ability_Stun_FX stunFX;
  public Ability_Mines_FX mineFX;
  public UI_FX uiFX;
  public EndGame_FX endGameExplosionFX;
  /// <summary>
  /// Hidden from the inspector and set through setEnemyColor.
  /// </summary>
  [SerializeField, HideInInspector] private Color[] _colors = new Color[(int)EnemyColorType.__COUNT];

  public Color getEnemyColor (EnemyColorType color) {
    _enshureColorsArray();
    return _colors[(int)color];
  }
  /// <summary>
  /// Enum.Parse is case-sensitive: "Red" works, and an unknown name throws ArgumentException.
  /// </summary>
  public Color getEnemyColor (string color) {
    return getEnemyColor( (EnemyColorType)System.Enum.Parse(typeof(EnemyColorType), color) );
  }
  public void setEnemyColor (EnemyColorType color, Color c) {
    _enshureColorsArray();
    _colors[(int)color] = c;
  }

  /// <summary>
  /// Only in the editor is the array resized to match the enum, keeping the existing colors by
  /// index.
  /// </summary>
  private void _enshureColorsArray() {
    if (Application.isEditor) {
      if (_colors == null) {
        _colors = new Color[(int)EnemyColorType.__COUNT];
      } else if (_colors.Length != (int)EnemyColorType.__COUNT) {
        Color[] newColors = new Color[(int)EnemyColorType.__COUNT];
        Array.Copy( _colors, newColors, Math.Min(_colors.Length, newColors.Length) );
        _colors = newColors;
      }
    }
  }

  // singleton

  public static GlobalPrefabs S { get; private set; }

  void Awake() {
    // Instances outside play mode never become S.
    if (!Application.isPlaying) { return; }
    Debug.Log("Globals: initialize instance");
    S = this;

    // Each mask is one bit at the named layer's index.
    Core.GameConstants.maskPlayer = 1 << LayerMask.NameToLayer("Player");
    Core.GameConstants.maskEnemy  = 1 << LayerMask.NameToLayer("Enemy");
    Core.GameConstants.maskBullet = 1 << LayerMask.NameToLayer("Bullet");
  }
  void OnDestroy () {
    S = null;
  }

  internal void cacheObjects (ttCore.MultiObjectPool pool) {

    pool.reserve(mineFX.mineExplosive, 5);
    pool.reserve(mineFX.mineFreezing, 5);
  }
  internal void cacheSfx (ttCore.MultiObjectPool pool) {
    pool.reserve(explosion, 2);
  }
  internal void cacheSuriken (ttCore.MultiObjectPool pool) {
    pool.reserve(aoeFX.aoeExplosionFX, 1);
    pool.reserve(stunFX.enemyStunFX, 3);
    pool.reserve(stunFX.stunExplosionFX, 1);
    pool.reserve(mineFX.mineExplosionFX, 2);
    pool.reserve(mineFX.mineExplosionStunFX, 2);
  }

  private bool? _soundEnabled;
  private bool? _musicEnabled;

  /// <summary>
  /// Defaults to enabled (1) when no preference is stored.
  /// </summary>
  public bool soundEnabled {
    get {
      if (_soundEnabled == null || !_soundEnabled.HasValue) { _soundEnabled = (PlayerPrefs.GetInt("soundEnabled", 1) == 1); }
      return _soundEnabled.Value;
    }
    set {
      _soundEnabled = value;
      SoundManager.instance.muteSound = !_soundEnabled.Value;
      // Saved immediately so the choice outlasts the session.
      PlayerPrefs.SetInt("soundEnabled", value ? 1 : 0); PlayerPrefs.Save();
    }
  }
  public bool musicEnabled {
    get {
      if (_musicEnabled == null || !_musicEnabled.HasValue) { _musicEnabled = (PlayerPrefs.GetInt("musicEnabled", 1) == 1); }
      return _musicEnabled.Value;
    }
    set {
      _musicEnabled = value;
      SoundManager.instance.muteMusic = !_musicEnabled.Value;
      PlayerPrefs.SetInt("musicEnabled", value ? 1 : 0); PlayerPrefs.Save();
    }
  }

}
