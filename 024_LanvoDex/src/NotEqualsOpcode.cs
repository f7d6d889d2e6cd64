/*
 * Pops two values and pushes true when the top value's Equals rejects the one beneath.
 */
using System;
using System.Collections.Generic;

internal class NotEqualsOpcode : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }
}
