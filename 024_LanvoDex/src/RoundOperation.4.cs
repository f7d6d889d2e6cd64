/// <summary>
/// Pops the top value, passes it through gzz, then pushes it rounded, so 2.5 becomes 2.
/// </summary>
internal class RoundOperation : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(System.Math.Round(gzz(stack.Pop())));
    }
}
