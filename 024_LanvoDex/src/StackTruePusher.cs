/// <summary>
/// Pushes a boxed boolean true onto the supplied object stack each time it is invoked.
/// </summary>
internal class StackTruePusher : OperatorBase, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        stack.Push(true);
    }
    public StackTruePusher() {
    }
}
