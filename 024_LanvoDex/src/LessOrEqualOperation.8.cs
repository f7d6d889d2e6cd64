/*
 * Pops two values, converts each with hbt, and pushes whether the deeper value is at most the top
 * one.
 */
using System;
using System.Collections.Generic;

internal class LessOrEqualOperation : OperationBase, IEqualityOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double low = hbt(stack.Pop());
        double high = hbt(stack.Pop());
        stack.Push (Convert.ToBoolean(high <= low));
    }
}
