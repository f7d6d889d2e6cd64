/// <summary>
/// Pops two values and pushes true when the top value's Equals rejects the other.
/// </summary>
internal class NotEqualOperation : OperationBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Push((object)!stack.Pop().Equals(stack.Pop()));
    }
}
