/// <summary>
/// Event arguments holding one boolean flag, false unless it is set by the constructor or SetIsSet,
/// and read through GetIsSet.
/// </summary>
internal class FlagEventArgs : DescriptiveEventArgs
{
    private bool _isSet;

    public FlagEventArgs()
    {
        this._isSet = false;
    }

    public FlagEventArgs(bool value)
    {
        this._isSet = value;
    }

    public bool GetIsSet()
    {
        return this._isSet;
    }

    public void SetIsSet(bool value)
    {
        this._isSet = value;
    }
}
