/// <summary>
/// Swaps the top two stack entries: both are popped, then pushed back in reversed order.
/// </summary>
internal class StackPreserveOperation : StackOperation, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> A_0) {
        object a = A_0.Pop();
        object b = A_0.Pop();
        A_0.Push(a);
        A_0.Push(b);
    }
}
