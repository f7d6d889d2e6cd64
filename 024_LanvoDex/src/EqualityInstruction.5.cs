/*
 * Replaces the top two stack values with a boolean saying whether they are equal.
 */
using System;
using System.Collections.Generic;

internal class EqualityInstruction : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        // The top value's own Equals decides the result, and a null top value throws.
        stack.Push(stack.Pop().Equals(stack.Pop()));
        return;
    }
}
