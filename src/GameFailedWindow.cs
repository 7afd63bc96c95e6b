using UnityEngine;
using ttCore;
using UI;

/// <summary>
/// окошко, отображаемое при проигрыше в битве.
/// </summary>
internal class GameFailedWindow : BaseWindow
{
    public ButtonPlacement freeCoinsBtn;
    public GameObject freeCoinsMsg;
    public UILabel freeCointsCount;

    protected override bool _onProcessBack()
    {
        onContinue();

        return true;
    }

    public void onContinue()
    {
        // Every exit sets gameTerminating before switching state, and stops the banner this window
        // started.
        GameTime.gameTerminating = true;
        AdManager.S.StopAdMobBanner();
        // Continue leaves for the intermission screen, and Restart reloads the level.
        GameManager.S.switchState(GameManager.State.LoadingGame, new object[] { GameManager.State.Intermission });
    }

    public void onRestart()
    {
        if (!GameManager.battleProfile.IsChildMode)
        {
            GameManager.AnalitycsEvent("RestartAfterLoose", "level", GameManager.menuProfile.getCurrentLevel());
        }

        GameTime.gameTerminating = true;
        AdManager.S.StopAdMobBanner();
        GameManager.S.switchState(GameManager.State.LoadingGame, new object[] { GameManager.State.Game });
    }

    protected override void _onAferShow(params object[] args)
    {
        // Game time is paused while the loss screen is shown.
        GameTime.gamePaused = true;
        AdManager.S.ShowAdMobBanner();

        //выдаем бонустный gold базы
        Core.IBattleProfileStrategy prof = GameManager.battleProfile;
        // The level's gold, silver and base-HP bonuses are granted even on a loss. They are saved
        // at once, so they persist whichever button the player uses to leave.
        prof.changeGold(GlobalCtx.S.g_goldBonus);
        prof.changeSilver(GlobalCtx.S.g_silverBonus);
        //выдаем бонус к прочности базы
        prof.getExUpgrade().extraBaseHp += GlobalCtx.S.g_baseHPBonus;
        prof.save();

        // The advert offer appears only if a rewarded ad is ready now. Otherwise the button and
        // message stay hidden.
        ShowRewardControl(AdManager.S.TryRewardReady());
    }

    /// <summary>
    /// скрывает/показывает контрол на просмотр рекламы для выдачи премии
    /// </summary>
    private void ShowRewardControl(bool visible)
    {
        freeCoinsBtn.obj.gameObject.SetActive(visible);
        freeCoinsMsg.SetActive(visible);
        if (visible)
        {
            freeCointsCount.text = AdManager.S.GetCurrentReward().ToString();
        }
    }

    /// <summary>
    /// обработчик клика по кнопке просмотра рекламы для получения бонуса
    /// </summary>
    public void OnFreeCoinsButton()
    {
        if (!GameManager.battleProfile.IsChildMode)
        {
            GameManager.AnalitycsEvent("RewardAds", "level", GameManager.menuProfile.getCurrentLevel());
        }

        AdManager.S.ShowRewarded(OnShowedRewardAds);
    }

    /// <summary>
    /// метод обратного вызова, срабатывающий после попытки просмотра рекламного ролика
    /// </summary>
    private void OnShowedRewardAds(bool res)
    {
        Debug.Log("Reward Ads res:" + res);

        //скрываем контрол
        ShowRewardControl(false);

        // The control is hidden whether or not the ad completed, so the offer can be taken once
        // per showing.
        if (res)
        {
            //выдаем бонус
            int reward = AdManager.S.ApplyReward();
            //уведомляем о выдаче премии
            string title = LocDB.Get("#ad_reward_title");
            string msg = LocDB.Get("#ad_reward_text");
            // Format is applied only when the text has a brace. E.g. "You got {0} coins" with
            // reward 50 becomes "You got 50 coins".
            if (msg.IndexOf('{') != -1)
            {
                msg = string.Format(msg, reward);
            }
            windowManager.pushWindow(WindowManager.Window.CustomDlg, title, msg);
        }
    }
}
