/*
 * Pops one operand, converts it through haw and pushes its absolute value.
 */
using System;
using System.Collections.Generic;

internal class AbsoluteFunction : StackOperation, IOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(Math.Abs(haw(stack.Pop())));
    }
}
