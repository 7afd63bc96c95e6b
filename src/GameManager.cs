using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
using UI;
using Core;
using GameStates;
using UnityEngine.Analytics;

public class GameManager : MonoBehaviour {
	public enum State {
		Init = 0,
		MainMenu,
		Intermission,
		LoadingGame,
		Game,

		_COUNT,
		NOTINIT = -1,
	};

	public 	State 		currentStateId { get { return _currentStateId; } }

	public	static Core.Profile	menuProfile { get { return (S.profiles != null) ? S.profiles.getCurrent() : null; } }

	public	static IBattleProfileStrategy	battleProfile	{ get { return _battleProfile; } set { _battleProfile = value; } }
	public	static bool						isGameStarted	{ get; set; }

	GameState[]			_gameStates;
	State 				_currentStateId = State.NOTINIT;
	GameState 			_currentState;
	static IBattleProfileStrategy	_battleProfile = null;

	public GPGSManager	gpgsManager = new GPGSManager();

	bool				_pauseGameByError = false;

	public	Core.ProfileManager	profiles;
	public	WindowManager		windowManager;
	public	PurchaseManager		purchaseManager;
	
	bool				_notificationsSent = false;

	//------------------------------------------------------------
	public static GameManager S = null;
	
	// Use this for initialization
	void Awake () {
		if(!Application.isPlaying) return;

		Debug.Log("GameManager: initialize instance");

		Debug.Log("Application.persistentDataPath=" + Application.persistentDataPath);

		S = this;

		GameData.Data.create();

		// if global context not created - create it 
		if(GlobalCtx.S == null) {
			ttExtensions.createInstance("core/GlobalCtx");
		}

		// if global prefabs not created - create it 
		if(GlobalPrefabs.S == null) {
			ttExtensions.createInstance("core/GlobalPrefabs");
		}

		profiles = new ProfileManager();
		profiles.load();

		windowManager = new WindowManager();

		_gameStates		= new GameState[(int)State._COUNT];
		for(int i = 0; i < (int)State._COUNT; ++i) {
			string	classname 	= "GameStates.State_" + (State)i;
			Type 	type 		= Type.GetType(classname);
			if(type == null) {
				throw new Exception("Type not found: " + classname);
			}

			ConstructorInfo constructorInfoObj = type.GetConstructor(Type.EmptyTypes);
			_gameStates[i] = constructorInfoObj.Invoke(null) as GameState;
		}

		if(!isGameStarted && menuProfile == null && battleProfile == null) {
			if (profiles.get(0) == null)
				profiles.create(0);
			profiles.select(0);

			battleProfile	= new Core.BattleProfile.DefaultBattleProfile(profiles.getCurrent());

			Debug.LogWarning("Creating default profile");
		}

		common.NotificationManager.init();
	}
	
	// Use this for initialization
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		_notificationsSent = false;
		common.NotificationManager.start();
		common.NotificationManager.cancelAllNotifications();
		UpdateMoneySpendStatus();

		AdManager.S.OnShowAds += OnShowAds;
	}

	void OnShowAds(bool isShowing) 
	{
		SoundManager.instance.SetAudioPause(isShowing);
	}

	public void UpdateMoneySpendStatus() {
		#if UNITY_WSA
		#else
		AdManager.S.EnableAutoShow(!profiles.IsRealMoneySpended());
		#endif
	}

	void OnDestroy() {
		AdManager.S.OnShowAds -= OnShowAds;

		if(!_notificationsSent) {
			scheduleNotifications();
		}

		S = null;
	}

	void OnApplicationFocus(bool focusStatus) {
	}

	void OnApplicationPause(bool paused) {
		Debug.Log("Pausing=" + paused);

		if(currentStateId == State.NOTINIT || currentStateId == State.LoadingGame || currentStateId == State.Init) return;

		if(!paused) {
			common.NotificationManager.cancelAllNotifications();

			_notificationsSent = false;
		} else
		if(!_notificationsSent) {
			scheduleNotifications();
		}
	}

	void scheduleNotifications() {
		int[]		reminderIDs = { 1, 2, 3 };

		//shuffle reminder
		var rnd = new System.Random();
		for (var i = 0; i < 3; i++) {
			var index = rnd.Next(3);
			var value = reminderIDs[index % 3];
			reminderIDs[index % 3] = reminderIDs[(index + 1) % 3];
			reminderIDs[(index + 1) % 3] = value;
		}

		for (int i = 1; i <= 3; i++) {
			DateTime date = DateTime.Now.AddDays(1 + i * 2);
			int reminderSufix = reminderIDs[i % 3];
			string txtID = (reminderSufix == 1) ? "#push_reminder" : String.Format("#push_reminder{0}", reminderSufix);
			string reminderText = LocDB.Get(txtID);

			common.NotificationManager.scheduleNotification (2 + i, LocDB.Get ("#push_message_title"), reminderText, (int)(date - DateTime.Now).TotalSeconds, common.NotificationManager.RepeatUnit.Week);
		}

		_notificationsSent = true;
	}

	void FixedUpdate () {
		
		common.NotificationManager.update();
	}

	void Update () {
		if(_pauseGameByError)
		{
			return;
		}

		if(_currentState != null) {
			_currentState.update(Time.deltaTime);
			
			if(Input.GetKeyDown(KeyCode.Escape)) {
				if(!_currentState.processBack()) {
					Application.Quit();
				}
			}
		}

        if (purchaseManager != null)
			purchaseManager.Update(Time.deltaTime);
	}

	public void switchState(State state, params object[] args) {
		if(_currentState == _gameStates[(int)state])
			return;
		
		if(_currentState != null) {
			Debug.Log("[GameManager] Deactivating: " + _currentState.GetType().Name);
			_currentState.deactivate();
		}
		_currentState 	= _gameStates[(int)state];
		_currentStateId	= state;

		Debug.Log("[GameManager] Activating: " + _currentState.GetType().Name);
		_currentState.activate(args);
	}
	
	public void checkTutorial(string windowName) {
		if(menuProfile == null)
			return;

		Debug.Log("Check tutorial for window: " + windowName);

		GameData.GlobalTutorialData[]	tutorials = GameData.Data.globals.tutorial;
		foreach(GameData.GlobalTutorialData t in tutorials)
			if(string.Compare(t.window, windowName, StringComparison.OrdinalIgnoreCase) == 0) {
				if(!string.IsNullOrEmpty(t.text) && !menuProfile.isTutorialShown(windowName)) {
					menuProfile.setTutorialShown(windowName);
					windowManager.pushWindow(WindowManager.Window.GameTutorial, t.text, t.image);
				}
				break;
			}
	}

	public void OpenAndroidAchivements() {
		if(gpgsManager.Authenticated) {
			gpgsManager.ShowAchievementsUI();
		} else
		if(!gpgsManager.Authenticating) {
			gpgsManager.onAuthenticationEnded += OnGPGSConnected;
			gpgsManager.Authenticate(true);
		}
	}

	void OnGPGSConnected(bool success) {
		if(gpgsManager.Authenticated) {
			gpgsManager.ShowAchievementsUI();
		}

		gpgsManager.onAuthenticationEnded -= OnGPGSConnected;
	}

	public void InitStore(Action onSuccess, Action<string> onError) {
		if(purchaseManager != null && purchaseManager.isInit) {
			if(onSuccess != null) onSuccess();
			return;
		}

		purchaseManager = new PurchaseManager(GameData.Data.globals.shopConnectionTimeout);
		purchaseManager.init(onSuccess, onError);
	}

	public static float SetGUIScale(float width, float height) {
		float 	sw = Screen.width / 	width;
		float 	sh = Screen.height / 	height;

		if(sw < 1.0f && sh < 1.0f) {
			return 1.0f;
		}

		float	sc = Mathf.Max(sw, sh);

		GUI.matrix = Matrix4x4.Scale(new Vector3(sc, sc, 1.0f));

		return sc;
	}

	//-----------------------------------------------------------------------------------------
	public static void AnalitycsEvent(string eventName, params object[] args) {
		int	argCount = args.Length & 0xFE;
		int	pairCount = argCount / 2;
		if(pairCount > 10) {
			Debug.LogWarning("Max allowed agumetns pairs - 10");
			argCount = 20;
			pairCount = argCount / 2;
		}

		Dictionary<string, object>	param = new Dictionary<string, object>(pairCount);
		for(int i = 0; i < pairCount; ++i) {
			int index = i * 2;
			string key = args[index] as string;
			if(string.IsNullOrEmpty(key)) {
				Debug.LogWarning("Parameter at: " + index + " not string!");
				key = "autoParam" + i;
			}
			param.Add(key, args[index + 1]);
		}
		AnalyticsResult	ar = Analytics.CustomEvent(eventName, param);
		if(ar != AnalyticsResult.Ok) {
			Debug.LogWarning("Analytics.CustomEvent result: " + ar);
		}
	}

	public static bool IsNeedShowRate() {
		if(menuProfile != null) {
			if(menuProfile._winCounter <= 0)
				return false;

			return (menuProfile._winCounter >= GameConstants.rateShowPeriod);
		}
		return false;
	}

	public void startBattle(bool childMode) {
		if(!childMode) {
			GlobalCtx.S.nextLevel = GameManager.menuProfile.getCurrentLevel();
			battleProfile	= new Core.BattleProfile.DefaultBattleProfile(GameManager.menuProfile);
		} else {
			GlobalCtx.S.nextLevel = 0;
			battleProfile	= new Core.BattleProfile.ChildModeProfile();
		}

		GameManager.S.switchState (GameManager.State.LoadingGame, GameManager.State.Game);
	}
}
