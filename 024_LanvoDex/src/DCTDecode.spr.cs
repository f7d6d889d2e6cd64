/// <summary>
/// Replaces the top two stack values with a boolean equality result.
/// </summary>
internal class EqualsInstruction : StackOperation, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        // Equals is called on the top value, passing the one beneath.
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }
}
