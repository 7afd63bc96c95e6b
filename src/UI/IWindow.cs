using System;

namespace UI {
	/// <summary>
	/// What WindowManager drives on a window's script (BaseWindow implements it for every window).
	/// </summary>
	public interface IWindow {
		WindowStyle windowStyle { get; }
		void onCreate(WindowManager manager);
		void onShow(params object[] args);
		void onHide(Action executeOnHide);
		void onActivate();
		void onDeactivate();
		bool onProcessBack();
	}
}
