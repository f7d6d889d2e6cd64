/// <summary>
/// Pops two stack values, reads each through hcq as a double, and pushes whether the lower is at
/// least the upper.
/// </summary>
internal class GreaterOrEqualOperation : StackOperation, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        // The top of the stack is the right operand: pushing 3 then 5 yields 3 >= 5, so false.
        double right = hcq(stack.Pop());
        double left = hcq(stack.Pop());
        stack.Push(left >= right);
    }
    public GreaterOrEqualOperation() {
    }
}
