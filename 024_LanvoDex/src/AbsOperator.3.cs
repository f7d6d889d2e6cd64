using System;
using System.Collections.Generic;

internal class AbsOperator : FunctionBase, IFunctionOperator
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(Math.Abs(ToDouble(stack.Pop())));
    }

    public AbsOperator()
    {
    }
}
