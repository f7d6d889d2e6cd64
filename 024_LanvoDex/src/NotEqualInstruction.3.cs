/// <summary>
/// Pops two values and pushes true when Equals says they differ.
/// </summary>
internal class NotEqualInstruction : StackInstruction, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        // The top value's Equals is called with the value beneath it, so a null top value throws.
        stack.Push((object)!stack.Pop().Equals(stack.Pop()));
    }
}
