/// <summary>
/// Abstract selector that combines two child selectors, stored once by the constructor and read
/// back through Left() and Right(); the base receives CssTokenReader.zcy().
/// </summary>
internal abstract class BinaryExpression : Selector
{
    private readonly Selector left;
    private readonly Selector right;

    public BinaryExpression(Selector left, Selector right) : base(CssTokenReader.zcy())
    {
        this.left = left;
        this.right = right;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Selector Right()
    {
        return right;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Selector Left()
    {
        return left;
    }
}
