using Core;
using UnityEngine;

/// <summary>
/// The achievement list: one ProfileAchievementPanel (list form) per achievement of the menu
/// profile, named after it.
/// </summary>
internal class AchievementsWindow : BaseWindow
{
    public ProfileAchievementPanel panelPrefab;
    public GameObject list;

    protected override void _onAferShow(params object[] args)
    {
        foreach (ProfileAchievment a in GameManager.menuProfile.getAchievments())
        {
            GameObject row = NGUITools.AddChild(list, panelPrefab.gameObject);
            row.name = a.getName();
            row.GetComponent<ProfileAchievementPanel>().setAchievement(a);
        }
    }

    protected override bool _onProcessBack()
    {
        onClose();
        return true;
    }

    public void onClose()
    {
        windowManager.popWindow(this);
    }
}
