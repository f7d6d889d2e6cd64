/// <summary>
/// Replaces the top stack value with the double that hcz produces from it.
/// </summary>
internal class NumericConversionInstruction : OperationBase, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        stack.Push(hcz(stack.Pop()));
    }
    public NumericConversionInstruction() {
    }
}
