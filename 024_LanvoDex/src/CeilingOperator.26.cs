/// <summary>
/// Replaces the top stack value with its ceiling, rounding toward positive infinity.
/// </summary>
internal class CeilingOperator : StackOperation, IStackInstruction {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
        // For example, 2.1 becomes 3 and -2.1 becomes -2; Pop throws on an empty stack.
        A_0.Push(System.Math.Ceiling(gvf(A_0.Pop())));
    }
}
