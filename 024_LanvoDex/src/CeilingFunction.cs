/*
 * Replaces the top operand, converted through haw, with the smallest integral value not below it.
 */
using System;
using System.Collections.Generic;

internal class CeilingFunction : StackOperation, IOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(Math.Ceiling(this.haw(stack.Pop())));
    }
}
