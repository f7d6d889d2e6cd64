/// <summary>
/// Pops two operands, converts each to double with hcz, and pushes whether the deeper operand is
/// less than or equal to the top one.
/// </summary>
internal class LessOrEqualInstruction : OperationBase, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        double valueB = hcz(stack.Pop());
        double valueA = hcz(stack.Pop());
        stack.Push(valueA <= valueB);
    }
    public LessOrEqualInstruction() {
    }
}
