/*
 * Pops the top stack value, converts it to double, and pushes its absolute value.
 */
using System;
using System.Collections.Generic;

internal class AbsoluteValueOperation : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // An empty stack makes Pop throw InvalidOperationException.
        stack.Push((object) Math.Abs(System.Convert.ToDouble(stack.Pop())));
    }
}
