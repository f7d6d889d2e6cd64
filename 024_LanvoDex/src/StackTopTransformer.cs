/// <summary>
/// Replaces the stack's top value with gxb's result for that value.
/// </summary>
internal class StackTopTransformer : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        // An empty stack makes Pop throw before gxb runs.
        stack.Push(gxb(stack.Pop()));
    }
}
