/*
 * Pops the top stack value, passes it through hvg, and pushes its absolute value.
 */
using System;
using System.Collections.Generic;

internal class AbsoluteOperator : OperatorBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(Math.Abs(hvg(stack.Pop())));
    }
}
