/// <summary>
/// A fixed 14-byte token that yields no value of its own and answers element and range requests
/// through its simplified expression.
/// </summary>
internal class NameToken2 : FormulaToken3
{
    public NameToken2(byte[] data, int offset)
        : base(data, offset, 14)
    {
    }

    public override ValueKind Evaluate(ParseContext context)
    {
        return ValueKind.None;
    }

    /// <summary>
    /// Needs a first byte of 24, because Simplify returns null otherwise.
    /// </summary>
    public override Expression GetElement(int row, int column, ParseContext context)
    {
        return Simplify(context).GetElement(row, column, context);
    }

    public virtual ArrayRange GetRange(ParseContext context, ValueKind kind)
    {
        return Simplify(context).GetRange(context, kind);
    }
}
