/// <summary>
/// Pops the right operand, then the left, converts each through gzz, and pushes left &gt; right as
/// a bool.
/// </summary>
internal class GreaterThanOperation : OperationBase, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        double right = gzz(stack.Pop());
        double left = gzz(stack.Pop());
        stack.Push(left > right);
    }
}
