/*
 * Replaces the top two stack values with true when Equals says they differ.
 */
using System;
using System.Collections.Generic;


internal class NotEqualsOperation : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }
}
