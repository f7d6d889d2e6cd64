/// <summary>
/// Pushes a boxed false onto the given stack, popping nothing.
/// </summary>
internal class LoadFalseInstruction : StackOperation, IEqualityOperator {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        stack.Push(false);
    }
}
