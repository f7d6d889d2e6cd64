/// <summary>
/// Pops two values and pushes true when the top one's Equals rejects the other.
/// </summary>
internal class NotEqualOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push((object)!stack.Pop().Equals(stack.Pop()));
    }
}
