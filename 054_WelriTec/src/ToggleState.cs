/// <summary>
/// Holds one read-write flag, Enabled, which starts as true.
/// </summary>
internal class ToggleState
{
    private bool enabled = true;

    internal bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }
}
