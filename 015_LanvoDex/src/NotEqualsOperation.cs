/*
 * Pops two values and pushes true when Equals reports them different.
 */
using System;
using System.Collections.Generic;

class NotEqualsOperation : ActionOperandBase, IStackConsumer
{
    public override void PerformOperation(Stack<object> stack)
    {
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }
}
