internal class FlagSetting : Expression
{
    public const int Disabled = 0;
    public const int Enabled = 1;
    private readonly int _value;

    public FlagSetting(int value)
    {
        this._value = value;
    }

    public override int __n4e07408562bedb8b60ce05c1()
    {
        return 0;
    }

    public static bool IsBinaryFlag(int value)
    {
        if (value != 0)
            return value == 1;
        return true;
    }

    public override int __n4e07408562bedb8b60ce05c1(int index)
    {
        return this._value;
    }

    public override void __n4e07408562bedb8b60ce05c1(ByteWriter writer)
    {
    }
}
