/*
 * Replaces the top stack value with the double that haw converts it to.
 */
using System;
using System.Collections.Generic;

class ToDoubleOperator : StackOperation, IOperation
{
    public ToDoubleOperator()
    {
    }

    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        var value = stack.Pop();
        stack.Push(haw(value));
    }
}
