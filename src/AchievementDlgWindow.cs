using System;
using Core;
using GameData.Achievments;

/// <summary>
/// Pushed when achievements are ready: advances every ready level (advanceLevel pays its reward) and lists them;
/// Continue closes it and runs the callback pushed as args[0] (a System.Action), or none when pushed with none.
/// </summary>
internal class AchievementDlgWindow : BaseWindow
{
    public UILabel lbText;
    Action _callback;

    protected override void _onAferShow(params object[] args)
    {
        _callback = args != null && args.Length > 0 ? args[0] as Action : null;
        Profile p = GameManager.menuProfile;
        string text = "";
        for (ProfileAchievment a = p.checkAchievments(); a != null; a = p.checkAchievments())
        {
            ConditionLevel l = a.getNextLevel();
            text += (text.Length > 0 ? "\n" : "") + a.getData().locName + ": " + l.locDesc;
            if (l.rewardGold > 0) text += " +" + l.rewardGold + " " + LocDB.Get("#ui_Gold");
            if (l.rewardSilver > 0) text += " +" + l.rewardSilver + " " + LocDB.Get("#ui_Silver");
            a.advanceLevel(p);
        }
        lbText.text = text;
    }

    public void onContinue()
    {
        windowManager.popWindow(this, _callback);
    }

    protected override bool _onProcessBack()
    {
        onContinue();
        return true;
    }
}
