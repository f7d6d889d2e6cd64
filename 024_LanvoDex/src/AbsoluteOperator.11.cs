/*
 * Pops the top stack value, reads it as a number through hbq, and pushes its absolute value.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;

internal class AbsoluteOperator : StackInstruction, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack) {
        stack.Push((object)Math.Abs(hbq(stack.Pop())));
    }
}
