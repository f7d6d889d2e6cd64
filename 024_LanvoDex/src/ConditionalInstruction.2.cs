/// <summary>
/// Pops three values, with the top one being the false branch, then the true branch, then a boolean
/// condition, and runs the chosen CodeBlock on the same stack; values of any other type throw
/// InvalidCastException.
/// </summary>
internal class ConditionalInstruction : OperationBase, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        object valueB = stack.Pop();
        object valueA = stack.Pop();
        object ifBoolean = stack.Pop();
        bool iftrue = (bool)ifBoolean;
        if (iftrue) {
            ((CodeBlock)valueA).__n3fdba35f04dc8c462986c992(stack);
            return;
        }
        ((CodeBlock)valueB).__n3fdba35f04dc8c462986c992(stack);
    }
    public ConditionalInstruction() {
    }
}
