/// <summary>
/// Replaces the top two stack values with true when they differ, comparing via Equals.
/// </summary>
internal class NotEqualOperation : OperationBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }
    public NotEqualOperation() {
    }
}
