/// <summary>
/// Holds a single boolean that stays false unless the constructor or SetEnabled sets it.
/// </summary>
internal class FlagHolder
{
    private bool enabled;

    public FlagHolder()
    {
    }

    public FlagHolder(bool value)
    {
        enabled = value;
    }

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }
}
