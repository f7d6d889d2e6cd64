/// <summary>
/// Stores an OperandKind as a one-byte code and decodes it back on request; the per-index, size and
/// scaling queries return fixed values.
/// </summary>
internal class ModeCode : BitSource
{
    private readonly byte code;
    public ModeCode(OperandKind kind)
    {
        // Any kind other than Reference or Array keeps code 0, which Kind() decodes as Value; for
        // example, Array stores 32 and decodes back to Array.
        byte a = 0;
        switch (kind)
        {
            case OperandKind.Reference:
                a = ((1));
                break;
            case OperandKind.Array:
                a = ((32));
                break;
        }

        code = a;
    }

    public OperandKind Kind()
    {
        switch (code)
        {
            case 1: return OperandKind.Reference;
            case 32: return OperandKind.Array;
            default: return OperandKind.Value;
        }
    }

    public OperandKind KindAt(int index)
    {
        return OperandKind.Value;
    }

    public OperandKind DetailAt(int index)
    {
        return OperandKind.Value;
    }

    public int Width()
    {
        return (0);
    }

    public int Height()
    {
        return (0);
    }

    public bool IsScaled()
    {
        return true;
    }
}
