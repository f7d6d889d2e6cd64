/// <summary>
/// Pops the divisor, then the dividend, and pushes the double remainder; pushing 7 then 3 gives 1.
/// </summary>
internal class ModuloOperator : StackOperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double divisor = evz(stack.Pop());
        double dividend = evz(stack.Pop());
        stack.Push(dividend % divisor);
    }
}
