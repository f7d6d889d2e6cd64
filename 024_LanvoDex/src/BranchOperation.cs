/// <summary>
/// Pops the else-block, the then-block and a boolean condition in that order, then runs the
/// then-block on true and the else-block on false.
/// </summary>
internal class BranchOperation : OperationBase, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        object a, b;
        a = stack.Pop();
        b = stack.Pop();
        var c = stack.Pop();
        var d = (bool)c;
        if (d) {
            ((OperationBlock)b).__n3fdba35f04dc8c462986c992(stack);
            return;
        }

        ((OperationBlock)a).__n3fdba35f04dc8c462986c992(stack);
    }
}
