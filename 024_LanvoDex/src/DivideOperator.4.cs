/// <summary>
/// Pops the divisor, then the dividend, and pushes their double quotient, so a zero divisor gives
/// infinity or NaN.
/// </summary>
internal class DivideOperator : OperationBase, IOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double d2 = hdg(stack.Pop());
        double d1 = hdg(stack.Pop());
        stack.Push(d1 / d2);
    }
}
