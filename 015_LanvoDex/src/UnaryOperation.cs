using System.Collections.Generic;

class UnaryOperation : ActionOperandBase, IStackConsumer
{
    public override void PerformOperation(Stack<object> stack)
    {
        stack.Push(ToDouble(stack.Pop()));
    }
}
