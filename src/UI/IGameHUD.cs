namespace UI {
	/// <summary>
	/// The battle HUD as the level player uses it (GameWindow).
	/// </summary>
	public interface IGameHUD {
		void showMessage(string message, float seconds = 3);
		bool isMessageVisible();
		void showTutorial(string message, string image);
	}
}
