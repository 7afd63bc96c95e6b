/*
 * Base for game states: the public activate, deactivate, update and processBack methods forward to
 * abstract hooks that each state implements. The constructor takes the window manager from
 * GameManager.S, so that object must exist before any state is constructed.
 */
using UI;

namespace GameStates
{
    abstract class GameState
    {
        protected WindowManager windowManager;

        public GameState()
        {
            windowManager = GameManager.S.windowManager;
        }

        public void activate(params object[] args) { onActivate(args); }
        public void deactivate() { onDeactivate(); }
        public void update(float dt) { onUpdate(dt); }
        public bool processBack() { return onProcessBack(); }

        protected abstract void onActivate(params object[] args);
        protected abstract void onDeactivate();
        protected abstract void onUpdate(float dt);
        protected abstract bool onProcessBack();
    }
}
