/// <summary>
/// Holds one bool, false unless given to the constructor or SetValue; Value reads it back.
/// </summary>
internal class FlagValue
{
    private bool flag;

    public FlagValue()
    {
    }

    public FlagValue(bool value)
    {
        flag = value;
    }

    public bool Value()
    {
        return flag;
    }

    public void SetValue(bool value)
    {
        flag = value;
    }
}
