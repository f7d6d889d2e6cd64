/*
 * Pops the top stack value, reads it as a number through hbq, and pushes its ceiling.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;

internal class CeilingOperator : StackInstruction, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack) {
        stack.Push((object)Math.Ceiling(hbq(stack.Pop())));
    }
}
