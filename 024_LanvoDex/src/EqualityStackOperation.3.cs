/// <summary>
/// Replaces the top two stack values with a boxed boolean saying whether they are equal.
/// </summary>
internal class EqualityStackOperation : StackOperation, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        // Equals runs on the former top value, so a null top throws.
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }
    public EqualityStackOperation() {
    }
}
