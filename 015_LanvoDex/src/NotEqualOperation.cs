/*
 * Pops two values and pushes true when Equals reports them different.
 */
using System;
using System.Collections.Generic;

internal class NotEqualOperation : OperandConverter, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }
}
