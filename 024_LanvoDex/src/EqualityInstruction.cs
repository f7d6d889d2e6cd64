/// <summary>
/// Replaces the top two stack values with a boxed bool saying whether they are equal.
/// </summary>
internal class EqualityInstruction : OperationBase, IOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        // Equals is called on the top value, so a null there throws.
        stack.Push((object)stack.Pop().Equals(stack.Pop()));
    }
}
