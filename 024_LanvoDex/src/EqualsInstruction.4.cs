/// <summary>
/// Replaces the top two stack values with a boxed bool telling whether they are equal.
/// </summary>
internal class EqualsInstruction : InstructionBase, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        // The top value's own Equals decides the result, so a null top value throws.
        stack.Push((object)stack.Pop().Equals(stack.Pop()));
    }
    public EqualsInstruction() {
    }
}
