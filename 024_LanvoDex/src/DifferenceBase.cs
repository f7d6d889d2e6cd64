/// <summary>
/// Abstract base for a Length2 node that holds two operand expressions, exposed read-only as Left
/// and Right; subclasses supply GetValue.
/// </summary>
internal abstract class DifferenceBase : Length2
{
    private Length2 left;
    private Length2 right;

    protected DifferenceBase(Length2 left, Length2 right)
    {
        this.left = left;
        this.right = right;
    }

    public Length2 Left
    {
        get
        {
            return left;
        }
    }

    public Length2 Right
    {
        get
        {
            return right;
        }
    }
}
