/// <summary>
/// Replaces the top stack value with Math.Log10 of gvj's result for it.
/// </summary>
internal class Log10Operation : StackOperationBase, IStackInstruction
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push((object)System.Math.Log10(gvj(stack.Pop())));
        return;
    }
}
