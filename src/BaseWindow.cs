/*
 * Serves as the base for UI windows that a WindowManager creates, shows, hides and activates.
 * Unity's Awake, Update and OnDestroy forward to protected virtual hooks, but only in play mode.
 * Awake also localizes every label. Showing and hiding are guarded by a private visibility flag,
 * so repeated onShow or onHide calls do nothing. Subclasses must supply the back-button handling.
 */
using UI;
using UnityEngine;

public abstract class BaseWindow : MonoBehaviour, IWindow {

  public WindowManager windowManager { get; private set; }

  protected virtual void _onAwake() {

  }

  protected virtual void _onAferShow(params object [] args) {
  }

  protected virtual void _onUpdate(float dt) {
  }

  protected virtual void _onBeforeHide() {
  }

  protected virtual void _onBeforeDestroy() {

  }

  protected virtual void _onActivate() {

  }

  protected virtual void _onDeactivate() {

  }

  private void Awake() {
    if (!Application.isPlaying) {
      return;
    }
    Debug.Log(GetType().Name + ": Awake");
    _onAwake();

    localizeWindow();
  }

  private void OnDestroy() {
    if (!Application.isPlaying) {
      return;
    }
    _onBeforeDestroy();
  }

  private void Update() {
    if (!Application.isPlaying) {
      return;
    }
    _onUpdate(Time.deltaTime);
  }

  public void localizeWindow() {
    localizeAll(gameObject);
  }

  public static void localizeAll(Component fromRoot) {
    localizeAll(fromRoot.gameObject);
  }

  /// <summary>
  /// Covers every UILabel under the root, inactive ones included. Each label's current text is the
  /// LocDB lookup key and is replaced by the result.
  /// </summary>
  public static void localizeAll(GameObject fromRoot) {
    UILabel [] labels = fromRoot.GetComponentsInChildren<UILabel>(true);
    foreach (UILabel lbl in labels) {
      lbl.text = LocDB.Get(lbl.text);
    }
  }

  public virtual WindowStyle windowStyle {
    get {
      return WindowStyle.Default;
    }
  }

  public void onCreate(WindowManager manager) {
    Debug.Log(GetType().Name + ": onCreate");
    windowManager = manager;
  }

  bool _windowVisible;
  public System.Action<bool> onBeforeSetVisible;
  
  /// <summary>
  /// Acts only on the hidden-to-visible change: it runs the subclass hook, then asks GameManager
  /// for a tutorial keyed by the window's type name.
  /// </summary>
  public void onShow(params object [] args) {
    if (!_windowVisible) {
      _windowVisible = true;
      Debug.Log(GetType().Name + ": onShow");
      _onAferShow(args);
      GameManager.S.checkTutorial(GetType().Name);
    }
  }
  /// <summary>
  /// The callback runs only if the window was visible. It runs after the hook and after the flag is
  /// cleared.
  /// </summary>
  public void onHide(System.Action executeOnHide) {
    if (_windowVisible) {
      Debug.Log(GetType().Name + ": onHide");
      _onBeforeHide();
      _windowVisible = false;
      if (null != executeOnHide) {
        executeOnHide();
      }
    }
  }
  protected abstract bool _onProcessBack();
  /// <summary>
  /// Returns false without asking the subclass while the window is hidden or an ad is showing.
  /// </summary>
  public bool onProcessBack() {
    if (!_windowVisible) {
      return false;
    }
    if (AdManager.IsAdsShowing()){
      return false;
    }
    return _onProcessBack();
  }

  public void onActivate() {
    _onActivate();
  }

  public void onDeactivate() {
    _onDeactivate();
  }
}
