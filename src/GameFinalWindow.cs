/*
 * Showing this window pauses game time and applies the win reward; hiding resumes time. Back and
 * continue both call switchState with LoadingGame and MainMenu.
 */
using ttCore;

class GameFinalWindow : BaseWindow {

    protected override bool _onProcessBack() {
        onContinue();
        return true;
    }

    public void onContinue() {
        GameManager.S.switchState(GameManager.State.LoadingGame, GameManager.State.MainMenu);
    }

    protected override void _onAferShow(params object[] args) {
        GameTime.gamePaused = true;

        GameStates.State_Game.ApplyWinReward(false);
    }

    protected override void _onBeforeHide() {
        GameTime.gamePaused = false;
    }

}
