/// <summary>
/// Shown while a slot is saved to or loaded from the cloud; back does nothing meanwhile.
/// </summary>
internal class LoadingDataWindow : BaseWindow
{
    protected override bool _onProcessBack()
    {
        return true;
    }
}
