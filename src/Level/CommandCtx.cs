/*
 * State shared with wave commands: the HUD, the visible-enemy cap, the power multiplier and a
 * random spawn factor.
 */
using UI;

namespace Level {
  class CommandCtx
  {
    public IGameHUD hud;
    public int maxVisibleEnemies;
    public float powerMult = 1.0f;
    public CommandCtx() {}
    public float getRandSpawnK()
    {
      return 0.0f.randomFloat(1.0f);
    }
  }
}
