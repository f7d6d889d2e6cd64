/// <summary>
/// Pops a, then b, each through hva, and pushes whether the deeper value b is at most a.
/// </summary>
internal class LessOrEqualOp : OperatorBase, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double a = hva(stack.Pop());
        double b = hva(stack.Pop());
        stack.Push(b <= a);
    }
}
