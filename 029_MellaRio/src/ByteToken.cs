/// <summary>
/// Formula token that carries a single byte operand. Value and UnsignedByteValue both return that
/// byte as an int between 0 and 255, and IsConstant always reports true. The constructors pass
/// their value kinds to FormulaTokenBase unchanged.
/// </summary>
internal class ByteToken : FormulaTokenBase
{
    private byte byteValue;

    public ByteToken(ValueKind kind, byte value)
        : base(kind)
    {
        this.byteValue = value;
    }

    public ByteToken(ValueKind kind, ValueKind first, ValueKind second, byte value)
        : base(kind, first, second)
    {
        this.byteValue = value;
    }

    public ByteToken(ValueKind kind, ValueKind[] first, ValueKind[] second, byte value)
        : base(kind, first, second)
    {
        this.byteValue = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int Value()
    {
        return this.byteValue & byte.MaxValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int UnsignedByteValue()
    {
        return this.byteValue & byte.MaxValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsConstant()
    {
        return true;
    }
}
