internal partial class IntegerConstant : ValueExpression
{
    /// <summary>
    /// The constant's value, fixed at construction.
    /// </summary>
    private int qan;

    public IntegerConstant(int value)
    {
        qan = value;
    }

    protected int Value
    {
        get { return qan; }
    }

    /// <summary>
    /// Ignores items and returns the stored int widened to double, so every evaluation gives the
    /// same number.
    /// </summary>
    protected internal override double Evaluate(ItemCollection5 items)
    {
        return qan;
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}
