/// <summary>
/// Pops the top value, converts it with gwf, and pushes its ceiling back as a double.
/// </summary>
internal class CeilingOperation : OperatorBase, IOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(System.Math.Ceiling(gwf(stack.Pop())));
    }
}
