/// <summary>
/// Replaces the top stack value with the result of passing it through ejp.
/// </summary>
internal class TopValueConversionOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push((object)ejp(stack.Pop()));
    }
}
