using System.Collections.Generic;

internal class NegateOperator : ActionOperandBase, IStackConsumer
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push((object)(-ToDouble(stack.Pop())));
    }
}
