/// <summary>
/// Pops the right then left operand as doubles and pushes whether left exceeds right.
/// </summary>
internal class GreaterThanOperator : ActionOperandBase, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double right = ToDouble (stack.Pop ());
        double left = ToDouble (stack.Pop ());
        stack.Push (left > right);
    }
}
