/// <summary>
/// Pops the top stack value, passes it through gtz, and pushes its ceiling back, rounded up toward
/// positive infinity.
/// </summary>
internal class CeilingOperation : StackOperation, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        stack.Push(System.Math.Ceiling(gtz(stack.Pop())));
    }
    public CeilingOperation() {
    }
}
