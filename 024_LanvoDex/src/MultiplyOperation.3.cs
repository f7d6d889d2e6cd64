/// <summary>
/// Replaces the top two stack values, each converted by cer, with their product as a double.
/// </summary>
internal class MultiplyOperation : Operation2, IStackOperator {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        // The top value is popped first; Pop throws if the stack runs out.
        double a = cer(stack.Pop());
        double b = cer(stack.Pop());
        stack.Push(b * a);
    }
    public MultiplyOperation() {
    }
}
