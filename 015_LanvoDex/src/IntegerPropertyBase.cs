/// <summary>
/// Base for properties holding one integer, either given directly with a null value token or parsed
/// from the value token and cast to int.
/// </summary>
internal abstract class IntegerPropertyBase : CssActionBase
{
    private int intValue;

    public IntegerPropertyBase(Token A_0, Token A_1) : base(A_0, A_1)
    {
        this.intValue = (int)new CssValueParser(false).__n5feceb66ffc86f38d952786c(A_1).Value();
    }

    public IntegerPropertyBase(Token A_0, int A_1) : base(A_0, null)
    {
        this.intValue = A_1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected int GetIntValue()
    {
        return this.intValue;
    }
}
