/// <summary>
/// Pops the top value as divisor and the next as dividend, then pushes their double quotient, so
/// pushing 6 then 3 leaves 2.
/// </summary>
internal class DivideOperation : Operation2, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double divisor = cer(stack.Pop());
        double dividend = cer(stack.Pop());
        stack.Push((object)(dividend / divisor));
    }
    public DivideOperation()
    {
    }
}
