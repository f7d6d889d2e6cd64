/// <summary>
/// Stack operator that replaces the top two values with whether they differ.
/// </summary>
internal class NotEqualInstruction : OperatorBase, IOperator {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        // The top value's Equals decides, so a null top throws.
        stack.Push((object)!stack.Pop().Equals(stack.Pop()));
    }
}
