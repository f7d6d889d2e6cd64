/*
 * Pops two values and pushes true unless the top value's Equals reports it equal to the one
 * beneath it.
 */
using System;
using System.Collections.Generic;

internal class NotEqualOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push((object) !stack.Pop().Equals((object) stack.Pop()));
    }
}
