/// <summary>
/// Discards the top stack value; Pop throws InvalidOperationException on an empty stack.
/// </summary>
internal class PopOperation : StackOperation, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Pop();
    }
    public PopOperation() {
    }
}
