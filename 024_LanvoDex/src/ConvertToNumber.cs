/// <summary>
/// Pops the top stack value and pushes hva's result for it in its place.
/// </summary>
internal class ConvertToNumber : OperatorBase, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(hva(stack.Pop()));
    }
}
