/// <summary>
/// Pops the right operand before the left, converts each with gvj, and pushes whether left &lt;=
/// right.
/// </summary>
internal class LessOrEqualOperation : StackOperationBase, IStackInstruction
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double right = gvj(stack.Pop());
        double left = gvj(stack.Pop());
        stack.Push(left <= right);
    }
}
