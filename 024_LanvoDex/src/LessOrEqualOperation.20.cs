/// <summary>
/// Pushes whether the second-popped value, converted by gtz, is at most the top.
/// </summary>
internal class LessOrEqualOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double b = gtz(stack.Pop());
        double a = gtz(stack.Pop());
        stack.Push(a <= b);
    }
}
