/// <summary>
/// Pops the else operand, then the then operand, then a bool. Only the NamedOperand picked by that
/// bool consumes the rest of the stack, and the other is dropped.
/// </summary>
internal class ConditionalCallOp : OperatorBase, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        object elseBranch = stack.Pop();
        object thenBranch = stack.Pop();
        bool condition = (bool)stack.Pop();
        if (condition)
        {
            ((NamedOperand)thenBranch).Consume(stack);
            return;
        }
        ((NamedOperand)elseBranch).Consume(stack);
    }
}
