/// <summary>
/// Holds a short value and an enabled flag, each read and written through getter and setter methods
/// with no validation; they default to zero and false.
/// </summary>
internal class SmallValueSettings
{
    private short smallValue;

    private bool isEnabled;

    internal short GetSmallValue()
    {
        return this.smallValue;
    }

    internal void SetSmallValue(short value)
    {
        this.smallValue = value;
    }

    internal bool GetIsEnabled()
    {
        return this.isEnabled;
    }

    internal void SetIsEnabled(bool value)
    {
        this.isEnabled = value;
    }
}
