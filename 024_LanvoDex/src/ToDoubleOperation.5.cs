using System.Collections.Generic;

internal class ToDoubleOperation : StackOperation, IStackOperation
{
    public ToDoubleOperation()
    {
    }

    public override void Execute(Stack<object> stack)
    {
        stack.Push(ToDouble(stack.Pop()));
    }
}
