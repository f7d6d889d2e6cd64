/// <summary>
/// Holds one flag, true until SetEnabled changes it, returned by IsEnabled.
/// </summary>
internal class ToggleState
{
    #region Variables
    private bool useWrapPolygon = true;
    #endregion

    internal bool IsEnabled()
    {
        return useWrapPolygon;
    }

    internal void SetEnabled(bool value)
    {
        useWrapPolygon = value;
    }
}
