/*
 * Replaces the value on top of the stack with its absolute value.
 */
using System;
using System.Collections.Generic;

internal class AbsoluteOperator : OperationBase, IStackOperation
{
    public override void execute(Stack<object> stack)
    {
        stack.Push(Math.Abs(GetRealValue(stack.Pop())));
    }
}
