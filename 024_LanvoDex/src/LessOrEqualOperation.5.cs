/// <summary>
/// Pushes whether the second value from the top is at most the top value, both as doubles.
/// </summary>
internal class LessOrEqualOperation : OperationBase, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        double b = hab(stack.Pop());
        double a = hab(stack.Pop());
        stack.Push(a <= b);
    }
}
