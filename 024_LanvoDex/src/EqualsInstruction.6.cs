/// <summary>
/// Replaces the top two stack values with a boolean saying whether they are equal.
/// </summary>
internal class EqualsInstruction : OperatorBase, IOperator {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        // The top value's Equals decides; a null top value throws.
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }
    public EqualsInstruction() {
    }
}
