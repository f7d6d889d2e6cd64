/// <summary>
/// Replaces the top stack value with the result of gtz on it.
/// </summary>
internal class ToDoubleOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(gtz(stack.Pop()));
    }
}
