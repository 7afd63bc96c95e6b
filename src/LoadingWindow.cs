using UnityEngine;

/// <summary>
/// Shown while data or a scene loads; bar shows the load progress (0..1). Back does nothing here.
/// </summary>
internal class LoadingWindow : BaseWindow
{
    public UIProgressBar bar;

    public void updateProgress(float progress)
    {
        if (bar != null) bar.value = progress;
    }

    protected override bool _onProcessBack()
    {
        return true;
    }
}
