/// <summary>
/// Operand stack that keeps values in separate arrays per kind (reals, ints, names), each with its
/// own top index. The types array records the kind of every entry in push order and top indexes it,
/// so Count is top + 1. Reset sets all four indices to -1, which empties the stack without clearing
/// the arrays, and the constructor calls it after allocating room for 10 names and 100 of each
/// other kind. PushReal is the one push operation: when the reals array is full it doubles it and
/// widens types to match, e.g. the 101st push grows both to 200. PopNumeric peeks the top entry's
/// kind and dispatches to the matching pop, throwing ObjectParseException for anything but Real or
/// Int. Peeking or popping an empty stack indexes -1 and throws IndexOutOfRangeException, and
/// PeekTypeAt throws unless top minus depth is above zero.
/// </summary>
internal class PostScriptStack
{
    #region Private fields

    private double[] reals;

    private int realTop;

    private int[] ints;

    private int intTop;

    private string[] names;

    private int nameTop;

    private LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum[] types;

    private int top;
    #endregion

    #region c-tor

    public PostScriptStack()
    {
        names = new string[10];
        reals = new double[100];
        ints = new int[0x64];
        types = new LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum[0x64];

        Reset();
    }

    #endregion

    #region Public Methods and Functions

    public int Count()
    {
        return (top + 1);
    }

    public void Reset()
    {
        realTop = -1;
        intTop = -1;
        nameTop = -1;
        top = -1;
    }

    public void PushReal(double value)
    {
        EnsureRealCapacity();

        top++;
        realTop++;
        reals[realTop] = value;
        types[top] = LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real;
    }

    public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum PeekType()
    {
        return types[top];
    }

    public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum PeekTypeAt(int depth)
    {
        if (((top - depth) > 0))
            return types[(top - depth)];

        throw new System.IndexOutOfRangeException();
    }

    public double PopNumeric()
    {
        LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum type = PeekType();

        switch (type)
        {
            case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real:
                return PopReal();
            case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int:
                return PopInt();
            default:
                throw new ObjectParseException("Invalid numeric value type");
        }
    }

    public int PopInt()
    {
        top--;
        return ints[nameTop--];
    }

    public double PopReal()
    {
        top--;
        return reals[realTop--];
    }

    public string PopName()
    {
        top--;
        return names[nameTop--];
    }
    #endregion

    #region Private Methods and Functions

    private void EnsureRealCapacity()
    {
        if ((realTop + 1 >= reals.Length))
        {
            var grown = new double[(reals.Length * 2)];

            for (var index = 0; index < reals.Length; index++)
                grown[index] = reals[index];

            reals = grown;
            EnsureTypeCapacity(reals.Length);
        }
    }

    private void EnsureTypeCapacity(int size)
    {
        if ((size > types.Length))
        {
            var grown = new LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum[size];

            for (var index = 0; index < types.Length; index++)
                grown[index] = types[index];

            types = grown;
        }
    }
    #endregion
}
