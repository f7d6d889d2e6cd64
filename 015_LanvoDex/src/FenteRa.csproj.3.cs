/// <summary>
/// Holds one fixed integer that GetValue returns for every index, reports a Count of zero and
/// writes nothing; IsBinaryFlag accepts only 0 and 1.
/// </summary>
internal class FlagSetting : Expression
{
    public const int Disabled = 0;
    public const int Enabled = 1;
    private readonly int _value;

    public FlagSetting(int value)
    {
        this._value = value;
    }

    public override int Count
    {
        get { return 0; }
    }

    public static bool IsBinaryFlag(int value)
    {
        if (value != 0)
            return value == 1;
        return true;
    }

    public override int GetValue(int index)
    {
        return this._value;
    }

    public override void Write(ByteWriter writer)
    {
    }
}
