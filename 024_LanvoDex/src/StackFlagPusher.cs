/// <summary>
/// Overrides one base method to push a boxed true onto the given stack.
/// </summary>
internal class StackFlagPusher : StackOperationBase, IUndoStack
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(true);
    }
}
