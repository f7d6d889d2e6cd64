/// <summary>
/// Pops the top two operands, converts each with hbq, and pushes whether the deeper one is greater.
/// </summary>
internal class GreaterThanInstruction : StackInstruction, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double x2 = hbq(stack.Pop()); double x1 = hbq(stack.Pop());
            stack.Push((object)(x1 > x2));
    }
}
