/// <summary>
/// Pops the divisor before the dividend, because the dividend was pushed first, then pushes their
/// double quotient.
/// </summary>
internal class DivideOperation : OperatorBase, IOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double divisor = gwf(stack.Pop());
        double dividend = gwf(stack.Pop());
        stack.Push(dividend / divisor);
    }
}
