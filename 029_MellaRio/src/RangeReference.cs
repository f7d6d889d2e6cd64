/// <summary>
/// Operand descriptor that stores a first and a last index as bytes and returns them as ints. Its
/// constructors pass one, two or two arrays of operand kinds to the base class. It always reports
/// itself as not volatile.
/// </summary>
internal class RangeReference : PackedBitVector
{
    private byte firstIndex;

    private byte lastIndex;

    public RangeReference(OperandKind kind, byte first, byte last)
        : base(kind)
    {
        firstIndex = first;
        lastIndex = last;
    }

    public RangeReference(OperandKind kind, OperandKind left, OperandKind right, byte first, byte last)
        : base(kind, left, right)
    {
        firstIndex = first;
        lastIndex = last;
    }

    public RangeReference(OperandKind kind, OperandKind[] left, OperandKind[] right, byte first, byte last)
        : base(kind, left, right)
    {
        firstIndex = first;
        lastIndex = last;
    }

    public override int LastIndex()
    {
        // The mask keeps the returned value in the range 0 to 255.
        return lastIndex & 255;
    }

    public override int FirstIndex()
    {
        return firstIndex & 255;
    }

    public override bool IsVolatile()
    {
        return false;
    }
}
