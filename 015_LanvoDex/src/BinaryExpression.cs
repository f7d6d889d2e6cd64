/// <summary>
/// Stores its two operands as given, with no null check; subclasses decide how they combine.
/// </summary>
internal abstract class BinaryExpression : ValueExpression
{
    private ValueExpression _Left;
    private ValueExpression _Right;

    protected BinaryExpression(ValueExpression left, ValueExpression right)
    {
        _Left = left;
        _Right = right;
    }

    public ValueExpression Left()
    {
        return _Left;
    }

    public ValueExpression Right()
    {
        return _Right;
    }
}
