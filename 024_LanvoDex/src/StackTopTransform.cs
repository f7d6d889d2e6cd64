/// <summary>
/// Replaces the stack's top value with the result of eta on it.
/// </summary>
internal class StackTopTransform : InstructionBase, IInstruction
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        // Stack depth is unchanged, and Pop throws on an empty stack.
        stack.Push(eta(stack.Pop()));
    }
}
