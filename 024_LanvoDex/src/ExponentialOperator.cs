using System;
using System.Collections.Generic;

internal class ExponentialOperator : OperationBase, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        // pop number, push base e exponential of it
        stack.Push(Math.Exp(ekc(stack.Pop())));
    }
}
