/*
 * Replaces the value on top of the stack with its ceiling.
 */
using System;
using System.Collections.Generic;

internal class CeilingOperator : OperationBase, IStackOperation
{
    public override void execute(Stack<object> stack)
    {
        stack.Push(Math.Ceiling(GetRealValue(stack.Pop())));
    }
}
