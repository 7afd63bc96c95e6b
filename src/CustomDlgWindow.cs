using UI;
using UnityEngine;

/// <summary>
/// A message box pushed with (string title, string text), both already localized; OK or back closes it.
/// </summary>
internal class CustomDlgWindow : BaseWindow
{
    public UILabel lbTitle;
    public UILabel lbText;

    protected override void _onAferShow(params object[] args)
    {
        lbTitle.text = (string)args[0];
        lbText.text = (string)args[1];
    }

    public void onClose()
    {
        windowManager.popWindow(this);
    }

    protected override bool _onProcessBack()
    {
        onClose();
        return true;
    }
}
