/*
 * Pops two values and pushes whether the top one Equals the value beneath it.
 */
using LanvoDex.Parser.Content;
using System.Collections.Generic;
using System;

internal class EqualsOperation : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }
}
