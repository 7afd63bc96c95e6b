/*
 * Shows the victory screen. Showing it pauses game time, shows a banner, and fills labels with the
 * kill count, base HP and the level's gold and silver bonuses. When the base kept its reward
 * condition and the level defines a reward, the base-saved label gets the gold and silver amounts
 * appended; otherwise both base-saved labels are hidden. Continue applies the win reward before
 * leaving for intermission, while restart reloads the battle without applying it.
 */
using System.Text;
using UnityEngine;
using ttCore;

/// <summary>
/// окошко, отображаемое при победе в битве
/// </summary>
internal class GameWinWindow : BaseWindow
{
    public UILabel txtEnemy;
    public UILabel txtBase;
    public UILabel lbBaseSaved;
    public UILabel lbBaseSaved1;
    public UILabel txtGold;
    public UILabel txtSilver;

    protected override bool _onProcessBack()
    {
        onContinue();
        
        return true;
    }

    public void onRestart()
    {
        GameTime.gameTerminating = true;

        AdManager.S.StopAdMobBanner();

        GameManager.S.switchState(GameManager.State.LoadingGame, new object[] { GameManager.State.Game });
    }


    public void onContinue()
    {
        // The win reward is applied only on this path, before the state switch starts loading.
        GameStates.State_Game.ApplyWinReward(true);

        GameTime.gameTerminating = true;
        AdManager.S.StopAdMobBanner();
        GameManager.S.switchState(GameManager.State.LoadingGame, new object[] { GameManager.State.Intermission });
    }

    protected override void _onAferShow(params object[] args)
    {
        GameTime.gamePaused = true;
        AdManager.S.ShowAdMobBanner();

        //число убиенных врагов
        txtEnemy.text = GlobalCtx.S.g_killCount.ToString();
        //жив\нет база
        txtBase.text = PlayerBase.S.curHP.ToString();



        //сколько хр сохранила база
        bool isRewarded = GlobalCtx.S.g_isBaseReward;



        // g_isBaseReward is cleared by GameWindow when base health drops below the reward marker,
        // so it reflects the whole battle.
        var reward = GameWorld.S.levelPlayer.getReward();
        //and отображаем возможный бонус за прочность базы на конец уровня
        //какую премию дает база при выполнении условий
        if (isRewarded && reward != null)
        {
            StringBuilder bonus = new StringBuilder();
            if (reward.baseGold > 0)
            {
                // Each part is added only when it is positive; gold 50 with silver 0 appends " +50
                // " followed by the localized gold name.
                bonus.Append(" +");
                bonus.Append(reward.baseGold);
                bonus.Append(" ");
                bonus.Append(LocDB.Get("#ui_Gold"));
            }
            if (reward.baseSilver > 0)
            {
                bonus.Append(" +");
                bonus.Append(reward.baseSilver);
                bonus.Append(" ");
                bonus.Append(LocDB.Get("#ui_Silver"));
            }
            // The bonus is appended to the label's existing text rather than replacing it.
            lbBaseSaved.text += bonus.ToString();
        }
        else
        {
            lbBaseSaved.gameObject.SetActive(false);
            lbBaseSaved1.gameObject.SetActive(false);
        }
        //выдача наград за текущий уровень
        txtGold.text = GlobalCtx.S.g_goldBonus.ToString();
        txtSilver.text = GlobalCtx.S.g_silverBonus.ToString();
    }
}
