using System;
using System.Collections.Generic;
using UnityEngine;
namespace UI {

	/// <summary>
	/// Keeps a stack of open windows, a cache of created windows indexed by Window, and a history
	/// of closed window names used to reopen the previous one.
	/// </summary>
	public class WindowManager {

		public enum Window {
			Loading,
			LoadingData,
			MainMenu,
			SelectProfile,
			ProfileDelete,
			ProfileInCloud,
			Intermission,
			UpgradeDlg,
			Achievements,
			AchievementDlg,
			Equipment,
			EquipmentDlg,
			Bank,
			DailyReward,
			Game,
			GamePause,
			GameFailed,
			GameWin,
			GameTutorial,
			GameFinal,
			GameRate,
			CustomDlg,
			__COUNT,

			NONE=-1,
			PREVIOUS=-2
		}

		public class WindowData {
			public Window name;
			public GameObject root;
			public IWindow window;
		}

		public Action<WindowData> onWindowOpened;
		public Action<WindowData> onWindowClosed;

		public WindowManager() {
			_windows=new WindowData[(int)Window.__COUNT];
		}

		private WindowData[] _windows;
		private List<WindowData> _stack=new List<WindowData>(8);
		private List<Window> _closedHistory=new List<Window>(8);

		public Window topWindowId {
			get { return _stack.Count>0?_stack[_stack.Count-1].name:Window.NONE; }
		}

		public IWindow getTopWindow() {
			return _stack.Count>0?_stack[_stack.Count-1].window:null;
		}

		public T getTopWindowAs<T>() where T:class {
			return _stack.Count>0?_stack[_stack.Count-1].window as T:null;
		}

		public bool hasWindows { get { return _stack.Count>0; } }

		public T pushWindowAs<T>(Window name,params object[] args) where T:class {
			return pushWindow(name,args) as T;
		}

		public IWindow pushWindow(Window name,params object[] args) {
			if(name==Window.PREVIOUS) {
				if(_closedHistory.Count<2)
					throw new Exception("No previous window set!");
				// Each pop appends to the history, so the last entry is the window just closed and
				// the one before it is the window to reopen; both entries are dropped.
				name=_closedHistory[_closedHistory.Count-2];
				_closedHistory.RemoveRange(_closedHistory.Count-2,2);
			}
			// check for duplicates
			foreach(WindowData d in _stack)
				if(d.name==name)
					throw new Exception("Window "+name+" already in stack!");
			// deactivate current window
			IWindow wtop=getTopWindow();
			if(wtop!=null)
				wtop.onDeactivate();
			// find window in repository
			WindowData wdata=_windows[(int)name];
			// if window is not created, create it
			if(wdata==null)
				wdata=_create(name);
			// adjust UIPanel depth based on current window stack
			WindowStyle newWindowStyle=wdata.window.windowStyle;
			// Stay-on-top windows keep their prefab depth; other windows are raised 100 depth
			// units per non-stay-on-top window already open, e.g. two such windows below add 200.
			if((newWindowStyle&WindowStyle.StayOnTopZ)==0) {
				// count all windows on stack, except those that are 'stay on top'
				int wcount=_stack.Count,depthOffset=wcount;
				for(int i=0;i<wcount;++i) {
					if((_stack[i].window.windowStyle&WindowStyle.StayOnTopZ)!=0)
						--depthOffset;
				}
				// adjust Z for newly added window on top of the stack
				depthOffset*=100;
				// The offset is added to the prefab's depths, which holds only for a freshly
				// created root, since popped windows are destroyed and removed from the cache.
				foreach(UIPanel panel in wdata.root.GetComponentsInChildren<UIPanel>(true))
					panel.depth+=depthOffset;
			}
			// put window on top of the stack and make it visible
			_stack.Add(wdata);
			// Listeners see the window already on the stack, before onShow runs.
			if(onWindowOpened!=null)
				onWindowOpened(wdata);
				
			wdata.window.onShow(args);
			wdata.window.onActivate();
			return wdata.window;
		}

		public void popWindow(IWindow instance,Action executeOnHide=null) {
			if(_stack.Count==0)
				throw new Exception("Window stack is empty while popping '"+instance.GetType().Name+"'");
			WindowData wdata=_stack[_stack.Count-1];
			// A null instance skips the identity check and pops whatever is on top.
			if(instance!=null&&wdata.window!=instance)
				throw new Exception("Window stack top is '"+wdata.name+"' while popping '"+instance.GetType().Name+"'");
			// put this window to 'closed history' and remove from stack
			_closedHistory.Add(wdata.name);
			_stack.RemoveAt(_stack.Count-1);
			// Destruction and cache removal are deferred until the window calls back from onHide,
			// so a hide animation can still use the root.
			Action onHide=delegate {
				// 'base' onHide event, fires before window-specific event
				if(onWindowClosed!=null)
					onWindowClosed(wdata);
				// destroy the window
				UnityEngine.Object.Destroy(wdata.root);
				_windows[(int)wdata.name]=null;
			};
			// add extra 'onHide' event if needed. The extra event will run immediately after 'onWindowClosed'
			if(executeOnHide!=null)
				onHide+=executeOnHide;
			wdata.window.onDeactivate();
			wdata.window.onHide(onHide);
			
			// after 'onHide()' calls animation, 'activate' window underneath from the stack
			IWindow underneath=getTopWindow();
			// The window underneath is activated right away, without waiting for the hidden
			// window's callback.
			if(underneath!=null)
				underneath.onActivate();
		}

		public void popWindow(Window name,Action executeOnHide=null) {
			if(_stack.Count==0)
				throw new Exception("Window stack is empty while popping '"+name+"'");
			WindowData wdata=_stack[_stack.Count-1];
			if(wdata.name!=name)
				throw new Exception("Window stack top is '"+wdata.name+"' while popping '"+name+"'");
			popWindow(wdata.window,executeOnHide);
		}
		/// <summary>
		/// Windows close one at a time: each onHide callback calls this method again, so the next
		/// window is popped only after the previous one finishes hiding.
		/// </summary>
		public void popAllWindows() {
			_closedHistory.Clear();
			while(_stack.Count>0) {
				WindowData wdata=_stack[_stack.Count-1];
				_stack.RemoveAt(_stack.Count-1);
				wdata.window.onDeactivate();
				wdata.window.onHide(delegate {
					// 'base' onHide event, fires before window-specific event
					if(onWindowClosed!=null)
						onWindowClosed(wdata);
					// destroy the window
					UnityEngine.Object.Destroy(wdata.root);
					_windows[(int)wdata.name]=null;
					popAllWindows();
				});
				break;
			}
		}

		private WindowData _create(Window name) {
			GameObject prefab=null;
			// The prefab path is the enum name plus "Window" under the windows resource folder.
			prefab=Resources.Load("windows/"+name+"Window") as GameObject;
			GameObject uiroot=GameObject.FindGameObjectWithTag("UIRoot");
			GameObject window=NGUITools.AddChild(uiroot,prefab);
			window.SetActive(true);
			IWindow windowComp=window.GetComponentInChildrenI<IWindow>();
			WindowStyle wstyle=windowComp.windowStyle;
			// Unless the window allows input through, a large trigger collider is added so input
			// does not reach windows underneath.
			if((wstyle&WindowStyle.TransparentInput)==0) {
				BoxCollider collider=window.AddComponent<BoxCollider>();
				collider.isTrigger=true;
				collider.size=new Vector3(2048,2048);
			}
			WindowData wdata=new WindowData { name=name,root=window,window=windowComp };
			_windows[(int)name]=wdata;
			wdata.window.onCreate(this);
			return wdata;
		}

		public bool onProcessBack() {
			IWindow top=getTopWindow();
			// False when no window is open or the top window does not handle back.
			return top!=null&&top.onProcessBack();
		}
	}
}
