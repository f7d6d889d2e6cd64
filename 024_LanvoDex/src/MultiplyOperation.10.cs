/// <summary>
/// Pops the top two stack values, converts each with ejp, and pushes their product.
/// </summary>
internal class MultiplyOperation : StackOperation, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        double a = ejp(stack.Pop());
        double b = ejp(stack.Pop());
        stack.Push(b*a);
    }
    public MultiplyOperation() {
    }
}
