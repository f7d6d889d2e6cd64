using System;
using System.Collections.Generic;

internal class CeilingOperator : FunctionBase, IFunctionOperator
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(Math.Ceiling(ToDouble(stack.Pop())));
    }

    public CeilingOperator()
    {
    }
}
