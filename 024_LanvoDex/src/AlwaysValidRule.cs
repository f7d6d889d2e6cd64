/// <summary>
/// A rule whose IsValid check accepts every context by always returning true.
/// </summary>
internal class AlwaysValidRule : ViewerPreferencesModificator, IBasicViewerPreferencesModificator<Context>
{
    public override bool IsValid(Context context)
    {
        return true;
    }
    
    public AlwaysValidRule()
    {
    }
}
