/// <summary>
/// Divides the second value from the top by the top value; with doubles, a zero divisor gives
/// infinity or NaN rather than an exception.
/// </summary>
internal class DivideOperator : StackOperation, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        double divisor = hay(stack.Pop());
        double dividend = hay(stack.Pop());
        stack.Push(dividend / divisor);
    }
}
