/*
 * Replaces the top value with its integer part, rounding toward zero, so -2.7 becomes -2.
 */
using System;
using System.Collections.Generic;

class TruncateOperation : OperationBase, IEqualityOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(Math.Truncate(hbt(stack.Pop())));
    }
}
