using System;
using System.Collections.Generic;

internal class CeilingOperator : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(Math.Ceiling(ToDouble(stack.Pop())));
    }
}
