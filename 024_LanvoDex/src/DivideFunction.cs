/// <summary>
/// Pops the divisor, then the dividend, both via haw, and pushes their double quotient; a zero
/// divisor gives infinity or NaN.
/// </summary>
internal class DivideFunction : StackOperation, IOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double divisor = haw(stack.Pop());
        double dividend = haw(stack.Pop());
        stack.Push(dividend / divisor);
    }
}
