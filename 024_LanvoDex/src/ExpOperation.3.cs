/// <summary>
/// Replaces the stack's top value with e raised to gtz of that value.
/// </summary>
internal class ExpOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(System.Math.Exp(gtz(stack.Pop())));
    }
}
