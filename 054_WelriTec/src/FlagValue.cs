/// <summary>
/// A value that is never a flag and carries a plain integer.
/// </summary>
internal class FlagValue : ValueBase
{
    private int value;

    internal FlagValue(int kind, int value) : base(kind)
    {
        this.value = value;
    }

    internal override bool IsFlag
    {
        get { return false; }
    }

    internal override int Value
    {
        get { return this.value; }
    }
}
