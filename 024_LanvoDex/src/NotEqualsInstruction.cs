/*
 * Pops two stack values and pushes true when they differ.
 */
using System;
using System.Collections.Generic;

internal class NotEqualsInstruction : StackOperation, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // The top value's Equals is called, so a null on top throws.
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }
}
