/// <summary>
/// Replaces the top stack value, converted by ejs, with its square root.
/// </summary>
internal class SquareRootOperation : StackOperation, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        // Negative values yield NaN rather than throwing.
        stack.Push(System.Math.Sqrt(ejs(stack.Pop())));
    }
    public SquareRootOperation() {
    }
}
