/*
 * Pops two values and pushes true when the top value's Equals rejects the one beneath it.
 */
using System;
using System.Collections.Generic;
using Spire.License;

internal class NotEqualsOperation : StackOperation, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push((object)!stack.Pop().Equals(stack.Pop()));
    }
}
