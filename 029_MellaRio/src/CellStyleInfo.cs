/// <summary>
/// Function token with its argument count limits.
/// </summary>
internal class CellStyleInfo : FormulaTokenBase
{
    /// <summary>
    /// Limits are stored as bytes, so each ranges from 0 to 255.
    /// </summary>
    private byte m_minArguments;
    private byte m_maxArguments;

    public CellStyleInfo(ValueKind returnKind, byte minArguments, byte maxArguments)
        : base(returnKind)
    {
        m_minArguments = minArguments;
        m_maxArguments = maxArguments;
    }

    /// <summary>
    /// The constructors differ only in the argument kind information passed to the base; the limits
    /// are stored the same way in each.
    /// </summary>
    public CellStyleInfo(ValueKind returnKind, ValueKind firstKind, ValueKind otherKind, byte minArguments, byte maxArguments)
        : base(returnKind, firstKind, otherKind)
    {
        m_minArguments = minArguments;
        m_maxArguments = maxArguments;
    }

    public CellStyleInfo(ValueKind returnKind, ValueKind[] firstKinds, ValueKind[] otherKinds, byte minArguments, byte maxArguments)
        : base(returnKind, firstKinds, otherKinds)
    {
        m_minArguments = minArguments;
        m_maxArguments = maxArguments;
    }

    public override int MaxArguments
    {
        // The mask widens the unsigned byte to int without changing its value.
        get { return m_maxArguments & 255; }
    }

    public override int MinArguments
    {
        get { return m_minArguments & 255; }
    }

    public override bool IsVolatile
    {
        // Tokens of this class always report themselves as not volatile.
        get { return false; }
    }
}
