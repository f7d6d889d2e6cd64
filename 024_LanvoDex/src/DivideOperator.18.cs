/// <summary>
/// Pops the divisor from the top, then the dividend below it, and pushes dividend divided by
/// divisor.
/// </summary>
internal class DivideOperator : OperatorBase, IOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double divisor = gvu(stack.Pop());
        double dividend = gvu(stack.Pop());
        stack.Push(dividend / divisor);
    }
}
